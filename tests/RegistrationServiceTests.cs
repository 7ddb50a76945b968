/*
 * Tests unit enrollment by IMEI and the linking of units to adaptors, calling RegistrationRequests
 * both in process and through a client for the "RegistrationRequests" endpoint. IMEIs are
 * generated with a valid Luhn check digit, and adaptors are inserted straight into the Adaptors
 * table under a name built from a fresh prefix, so each test works on records of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using MelnoLia;
using MelnoLia.Common.Contracts;
using MelnoLia.Contracts;
using Xunit;

namespace Tests
{
    public class RegistrationServiceTests
    {
        /// <summary>
        /// Shared by all tests of the class; NewImei locks it before use.
        /// </summary>
        static readonly Random random = new Random();

        /// <summary>A fresh 15-digit IMEI whose last digit is its Luhn check digit.</summary>
        static string NewImei()
        {
            string body;
            lock (random) body = string.Concat(Enumerable.Range(0, 14).Select(_ => random.Next(10)));
            // Walking the 14 body digits from the right, positions 0, 2, 4 and so on are doubled
            // and each product's digits summed; for the body 7992739871 this gives 67, and (10 -
            // 67 % 10) % 10 makes the check digit 3. The outer % 10 turns a sum ending in 0 into
            // digit 0 rather than 10.
            int sum = body.Reverse().Select((c, i) => (c - '0') * (i % 2 == 0 ? 2 : 1)).Sum(d => d / 10 + d % 10);
            return body + (10 - sum % 10) % 10;
        }

        static FaultException<ServiceFault> Fault(Action<IRegistration> call) =>
            Assert.Throws<FaultException<ServiceFault>>(() => call(CoreWorld.Client<IRegistration>("RegistrationRequests")));

        /// <summary>
        /// Adds an adaptor row whose queue name is the adaptor name plus ".queue" and returns the
        /// name.
        /// </summary>
        static string NewAdaptor()
        {
            string name = "adaptor" + CoreWorld.NewPrefix();
            CoreWorld.Exec("INSERT INTO Adaptors (AdaptorName, QueueName) VALUES (@p0, @p1)", name, name + ".queue");
            return name;
        }

        [Fact]
        public void NewUnitsEnrollment_GivesValidImeisConsecutiveUnitIds_AndReportsInvalidOnesLast()
        {
            // bad keeps a's first 14 digits and raises the check digit by one, 9 wrapping to 0, so
            // its Luhn check fails.
            string a = NewImei(), b = NewImei(), bad = a.Substring(0, 14) + (char)('0' + (a[14] - '0' + 1) % 10);
            var result = CoreWorld.Client<IRegistration>("RegistrationRequests").NewUnitsEnrollment(new List<IMEISerial>
            {
                new IMEISerial("S1", a), new IMEISerial("S2", bad), new IMEISerial("S3", b)
            });

            // Valid IMEIs come first in input order with consecutive unit IDs; the invalid one is
            // reported last with its error, although it was passed second.
            Assert.Equal(new[] { a, b, bad }, result.InsertedRows.Select(r => r.IMEI));
            Assert.Equal(result.InsertedRows[0].UnitId + 1, result.InsertedRows[1].UnitId);
            Assert.Equal("Invalid IMEI number", result.InsertedRows[2].Error);
            Assert.Equal(new[] { 2, 1 }, new[] { result.SucceededInserts, result.FaildInserts });
            // The serial given with each IMEI is stored on its Units row.
            Assert.Equal("S3", CoreWorld.Scalar("SELECT UnitSerial FROM Units WHERE IMEI = @p0", b));
            // An empty list faults with a precondition message instead of answering zero counts.
            Assert.Equal("Precondition failed: IMEIs array must contain at least one unit", Fault(s => s.NewUnitsEnrollment(new List<IMEISerial>())).Detail.Message);
        }

        [Fact]
        public void NewUnitEnrollment_EnrollsOneUnit_OrFaultsForAnInvalidOrRegisteredImei()
        {
            string imei = NewImei();
            var reply = new RegistrationRequests().NewUnitEnrollment(imei, "S9");
            // ReturnValue carries the new unit ID, looked up in vDevices to confirm the IMEI.
            Assert.Equal(imei, CoreWorld.Scalar("SELECT IMEI FROM vDevices WHERE ID = @p0", reply.ReturnValue));
            Assert.Equal(ServiceFaultType.IMEIAlreadyExist, Fault(s => s.NewUnitEnrollment(imei, "S9")).Detail.FaultType);
            // A second enrollment of the same IMEI faults with IMEIAlreadyExist; a five-digit
            // number faults with its own text.
            Assert.Equal("Invalid IMEI #12345", Fault(s => s.NewUnitEnrollment("12345", "S9")).Detail.Message);
        }

        [Fact]
        public void AdaptorRegisterAndDeRegisterUnit_AnswerTheResult_OrTheFaultOfWhatIsWrong()
        {
            string adaptor = NewAdaptor();
            int unit = CoreWorld.AddUnit(CoreWorld.NewPrefix() * 10, 600, null);
            var service = new RegistrationRequests();
            // Registration succeeds once; a repeat, an unknown unit (NoSuchUnitID) and an unknown
            // adaptor (NoRecordExists) fault, and deregistering twice faults on the second call.
            Assert.Equal("Success", service.AdaptorRegisterUnit(unit, adaptor).ReturnValue);
            Assert.Equal("Unit " + unit + " already registered to " + adaptor + " adaptor", Fault(s => s.AdaptorRegisterUnit(unit, adaptor)).Detail.Message);
            Assert.Equal(ServiceFaultType.NoSuchUnitID, Fault(s => s.AdaptorRegisterUnit(unit + 1, adaptor)).Detail.FaultType);
            Assert.Equal(ServiceFaultType.NoRecordExists, Fault(s => s.AdaptorRegisterUnit(unit, adaptor + "x")).Detail.FaultType);
            Assert.Equal("Success", service.AdaptorDeRegisterUnit(unit, adaptor).ReturnValue);
            Assert.Equal("Unit " + unit + " is not registered to " + adaptor + " adaptor", Fault(s => s.AdaptorDeRegisterUnit(unit, adaptor)).Detail.Message);
        }

        [Fact]
        public void AdaptorRegisterAndDeRegisterUnits_AnswerEachUnitsError_OrNoSuchAdaptor()
        {
            string adaptor = NewAdaptor();
            int prefix = CoreWorld.NewPrefix();
            int a = CoreWorld.AddUnit(prefix * 10 + 1, 600, null), b = CoreWorld.AddUnit(prefix * 10 + 2, 600, null), unknown = prefix * 10 + 3;
            var service = new RegistrationRequests();
            // b is registered beforehand, so the batch reports UnitAdaptorConnectionExists for it;
            // per-unit errors come back in input order.
            service.AdaptorRegisterUnit(b, adaptor);

            var registered = CoreWorld.Client<IRegistration>("RegistrationRequests").AdaptorRegisterUnits(adaptor, new[] { a, b, unknown });
            Assert.Equal(new[] { "Success", "UnitAdaptorConnectionExists", "NoSuchUnitID" }, registered.Select(r => r.Error.ToString()));
            // Deregistering b first makes the batch below report NoSuchUnitAdaptorConnection for
            // it.
            service.AdaptorDeRegisterUnit(b, adaptor);
            var deregistered = service.AdaptorDeRegisterUnits(adaptor, new[] { a, b });
            Assert.Equal(new[] { "Success", "NoSuchUnitAdaptorConnection" }, deregistered.Select(r => r.Error.ToString()));
            // An unknown adaptor faults the whole batch instead of giving per-unit errors.
            Assert.Equal(ServiceFaultType.NoRecordExists, Fault(s => s.AdaptorDeRegisterUnits(adaptor + "x", new[] { a })).Detail.FaultType);
        }

        [Fact]
        public void GetAdaptors_ListsTheAdaptorsDefined()
        {
            string adaptor = NewAdaptor();
            // Adaptor names are the values of the Adaptors map.
            Assert.Contains(adaptor, CoreWorld.Client<IRegistration>("RegistrationRequests").GetAdaptors().Adaptors.Values);
        }

        [Fact]
        public void UnitRegister_AndUnitDeregister_AreNotImplemented()
        {
            Assert.Equal("Function UnitRegister(int unitId) is not implemented", Fault(s => s.UnitRegister(1)).Detail.Message);
            Assert.Equal("Function UnitDeregister(int unitId) is not implemented", Fault(s => s.UnitDeregister(1)).Detail.Message);
        }
    }
}
