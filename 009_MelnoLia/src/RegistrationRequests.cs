/*
 * Serves unit enrollment and unit-to-adaptor registration requests. Each operation passes its
 * arguments to UnitRegistration together with the caller's certificate name and this instance's
 * request id, then either turns the result into a reply or throws a typed exception. Every body
 * runs as a delegate under TimedLog.Return, labelled with the operation's name and its arguments.
 * The exceptions thrown here become faults through ServiceFaultConverter, so their classes decide
 * the fault type callers see.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.ServiceModel;

using SOLRINEX.ServiceModel.Dispatcher;
using MelnoLia.BLL;
using MelnoLia.Common.Contracts;
using MelnoLia.Contracts;
using MelnoLia.Contracts.ContractTypes;
using MelnoLia.Exceptions;
using MelnoLia.Exceptions.Registration;
using MelnoLia.Utilities;

namespace MelnoLia
{
    /// <summary>
    /// ServiceFaultConverter gives NoSuchUnitIDException, NoSuchAdaptorException,
    /// IMEIAlreadyRegisteredException and UnitAdaptorConnectionExistsException their own fault
    /// types. ArgumentException and InvalidIMEIException have no entry in its table, so they reach
    /// callers as the general fault.
    /// </summary>
    [ErrorHandlerBehaviour(ExceptionToFaultConverter = typeof(ServiceFaultConverter))]
    public class RegistrationRequests : IRegistration
    {
        /// <summary>
        /// Name of the caller's primary identity, or empty when the call carries no security
        /// context; it is passed to every UnitRegistration call.
        /// </summary>
        private string certificateName;
        /// <summary>
        /// Created once per instance, so every log entry and reply of the calls this instance
        /// serves carries the same id.
        /// </summary>
        private Guid requestId;

        public RegistrationRequests()
        {
            certificateName = ServiceSecurityContext.Current == null ? String.Empty : ServiceSecurityContext.Current.PrimaryIdentity.Name;
            requestId = Guid.NewGuid();
        }

        #region IRegistration Members

        public CompositeType UnitRegister(int unitId)
        {
            throw new FunctionNotImplementedException("UnitRegister(int unitId)");
        }

        public CompositeType UnitDeregister(int unitId)
        {
            throw new FunctionNotImplementedException("UnitDeregister(int unitId)");
        }

        /// <summary>
        /// Valid IMEIs get consecutive new unit ids; invalid ones come back with their error after
        /// them. An IMEI that is already registered fails the whole enrollment.
        /// </summary>
        public BulkInsertCompositeType<UnitIMEI> NewUnitsEnrollment(List<IMEISerial> IMEISerial)
        {
            // The whole list goes to UnitRegistration as one call, and
            // ListConverters.UnitsTableToUnitIMEIList converts the returned units table into
            // UnitIMEI rows.
            return TimedLog.Return(
                requestId,
                "RegistrationRequests.NewUnitsEnrollment",
                new { IMEISerial },
                delegate()
                {
                    try
                    {
                        return new BulkInsertCompositeType<UnitIMEI>(UnitRegistration.NewUnitsEnrollment(certificateName, requestId, IMEISerial),
                            requestId, ListConverters.UnitsTableToUnitIMEIList);
                    }
                    catch (SqlException)
                    {
                        // Any SqlException from the enrollment becomes
                        // IMEIAlreadyRegisteredException. Its message names every IMEI of the
                        // request, e.g. "111, 222" for two entries, because the failing one is not
                        // singled out.
                        throw new IMEIAlreadyRegisteredException(string.Join(", ", IMEISerial.Select(i => i.IMEI)));
                    }
                });
        }

        public CompositeType NewUnitEnrollment(string IMEI, string SerialNumber)
        {
            return TimedLog.Return(
                requestId,
                "RegistrationRequests.NewUnitEnrollment",
                new { IMEI, SerialNumber },
                delegate()
                {
                    BulkInsertCompositeType<UnitIMEI> result;
                    try
                    {
                        // Wraps the single unit in a one-element list for NewUnitsEnrollment,
                        // whose own TimedLog.Return then runs inside this one under the same
                        // request id.
                        result = NewUnitsEnrollment(new List<IMEISerial> { new IMEISerial(SerialNumber, IMEI) });
                    }
                    catch (ArgumentException)
                    {
                        // An ArgumentException from the bulk path is reported as
                        // InvalidIMEIException for this one IMEI.
                        throw new InvalidIMEIException(IMEI);
                    }
                    // The reply is the first inserted row's unit id as text; since only one IMEI
                    // was sent, that is the id given to it.
                    return new CompositeType { ReturnValue = result.InsertedRows[0].UnitId.ToString(), RequestId = requestId };
                });
        }

        public CompositeType AdaptorRegisterUnit(int unitID, string adaptorName)
        {
            return TimedLog.Return(
                requestId,
                "RegistrationRequests.AdaptorRegisterUnit",
                new { unitID, adaptorName },
                delegate()
                {
                    // ToReply throws for the four failure results it checks, so only other results
                    // reach the reply.
                    return ToReply(unitID, adaptorName, UnitRegistration.RegisterUnitToAdaptor(certificateName, requestId, unitID, adaptorName));
                });
        }

        public CompositeType AdaptorDeRegisterUnit(int unitID, string adaptorName)
        {
            return TimedLog.Return(
                requestId,
                "RegistrationRequests.AdaptorDeRegisterUnit",
                new { unitID, adaptorName },
                delegate()
                {
                    // Follows the same flow as registration; a missing connection comes out of
                    // ToReply as an ArgumentException.
                    return ToReply(unitID, adaptorName, UnitRegistration.DeRegisterUnitToAdaptor(certificateName, requestId, unitID, adaptorName));
                });
        }

        public List<AdaptorRegistration> AdaptorRegisterUnits(string adaptorName, int[] units)
        {
            return TimedLog.Return(
                requestId,
                "RegistrationRequests.AdaptorRegisterUnits",
                new { adaptorName, units },
                delegate()
                {
                    bool isAdaptorExists;
                    // The unit ids travel as one XElement, and the out flag reports whether the
                    // adaptor name was found.
                    var results = UnitRegistration.RegisterUnitsToAdaptor(certificateName, requestId, adaptorName, ListConverters.UnitsArrayToXElement(units), out isAdaptorExists);
                    // A missing adaptor fails the whole call, and any per-unit results are
                    // discarded.
                    if (!isAdaptorExists)
                        throw new NoSuchAdaptorException(adaptorName);
                    // Each returned row becomes an AdaptorRegistration through ToRegistration.
                    return results.Select(r => ToRegistration(r.UnitId, r.Error)).ToList();
                });
        }

        public List<AdaptorRegistration> AdaptorDeRegisterUnits(string adaptorName, int[] units)
        {
            return TimedLog.Return(
                requestId,
                "RegistrationRequests.AdaptorDeRegisterUnits",
                new { adaptorName, units },
                delegate()
                {
                    bool isAdaptorExists;
                    var results = UnitRegistration.DeRegisterUnitsToAdaptor(certificateName, requestId, adaptorName, ListConverters.UnitsArrayToXElement(units), out isAdaptorExists);
                    if (!isAdaptorExists)
                        throw new NoSuchAdaptorException(adaptorName);
                    return results.Select(r => ToRegistration(r.UnitId, r.Error)).ToList();
                });
        }

        public AdaptorsListCompositeType GetAdaptors()
        {
            return TimedLog.Return(
                requestId,
                "RegistrationRequests.GetAdaptors",
                null,
                delegate()
                {
                    // Each returned entry's Key is cast to int and its Value to string;
                    // ToDictionary throws if two entries share a key.
                    return new AdaptorsListCompositeType(requestId,
                        UnitRegistration.GetAdaptors(certificateName, requestId).ToDictionary(e => (int)e.Key, e => (string)e.Value));
                });
        }

        #endregion

        /// <summary>
        /// The registration result as the reply, or the fault of an unknown unit or adaptor, or of an
        /// existing or missing connection.
        /// </summary>
        private CompositeType ToReply(int unitID, string adaptorName, RegistrationResult result)
        {
            switch (result)
            {
                case RegistrationResult.InvalidUnit:
                    throw new NoSuchUnitIDException(unitID);
                case RegistrationResult.InvalidAdaptor:
                    throw new NoSuchAdaptorException(adaptorName);
                case RegistrationResult.ConnectionExists:
                    throw new UnitAdaptorConnectionExistsException(unitID, adaptorName);
                case RegistrationResult.ConnectionDoesNotExist:
                    // ArgumentException has no entry in ServiceFaultConverter's table, so this
                    // reaches callers as the general fault.
                    throw new ArgumentException(string.Format("Unit {0} is not registered to {1} adaptor", unitID, adaptorName));
            }
            // Reached only for results not matched above; ReturnValue holds the enum member's
            // name, not its number.
            return new CompositeType { ReturnValue = result.ToString(), RequestId = requestId };
        }

        private static AdaptorRegistration ToRegistration(int unitId, string error)
        {
            // A null error means Success. Otherwise error must be the exact, case-sensitive name
            // of an AdaptorError member, because Enum.Parse throws ArgumentException for any other
            // text.
            return new AdaptorRegistration
            {
                UnitId = unitId,
                Error = error == null ? AdaptorRegistration.AdaptorError.Success : (AdaptorRegistration.AdaptorError)Enum.Parse(typeof(AdaptorRegistration.AdaptorError), error)
            };
        }
    }
}
