/*
 * Exercises the parameter service against the shared test database, reaching it both by
 * constructing ParameterRequests directly and through a client for the "ParameterRequests"
 * endpoint, where refusals arrive as FaultException<ServiceFault>. Each test builds units whose
 * IDs come from a fresh prefix, seeds cached values by inserting DeviceParameters rows, and then
 * checks the flags, values and task IDs that come back. Tests that count queued read or write
 * tasks drain UplinkQueue first, so each later Next() call sees only the batches this test queued.
 */
using System;
using System.Linq;
using System.ServiceModel;
using MelnoLia;
using MelnoLia.Common.Contracts;
using SOLRINEX.Framework.Protocol.App.Messages.Unit.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Shares the xUnit collection "uplink queue" with the profile tests; xUnit runs the tests of
    /// one collection one after another, so no other test drains or reads UplinkQueue while one of
    /// these is queuing.
    /// </summary>
    [Collection("uplink queue")]
    public class ParameterServiceTests
    {
        /// <summary>
        /// Seeds a cached parameter value straight into DeviceParameters; a null time is sent as
        /// DBNull, so a row with no receive time can be stored.
        /// </summary>
        static void Cache(int unit, string name, string value, DateTime? time) =>
            CoreWorld.Exec("INSERT INTO DeviceParameters (DeviceID, ParameterName, ParameterValue, ReceiveTime) VALUES (@p0, @p1, @p2, @p3)", unit, name, value, (object)time ?? DBNull.Value);

        /// <summary>
        /// Runs one call through a new client for the "ParameterRequests" endpoint and returns the
        /// fault it must raise, so callers can check Detail.FaultType or Detail.Message.
        /// </summary>
        static FaultException<ServiceFault> Fault(Action<IParameters> call) =>
            Assert.Throws<FaultException<ServiceFault>>(() => call(CoreWorld.Client<IParameters>("ParameterRequests")));

        [Fact]
        public void OTAGetUnitsParameters_ClassifiesEachPair_AndQueuesReadsForMissingOrStaleValues()
        {
            UplinkQueue.Drain();
            int prefix = CoreWorld.NewPrefix();
            // IDs are prefix * 10 + 1, + 2 and + 3: unit is added with version 5300, bare is added
            // with null in that place, and unknown is never added.
            int unit = CoreWorld.AddUnit(prefix * 10 + 1, 500, 5300), bare = CoreWorld.AddUnit(prefix * 10 + 2, 500, null), unknown = prefix * 10 + 3;
            // SpeedLimit is an hour old, ReportInterval three days old and Odometer has no receive
            // time; the asserts below show that only the hour-old value comes back without a read
            // task.
            Cache(unit, "SpeedLimit", "90", DateTime.Now.AddHours(-1));
            Cache(unit, "ReportInterval", "60", DateTime.Now.AddDays(-3));
            Cache(unit, "Odometer", "1234", null);

            // The unit rows are keyed by ParameterName below, so each name may appear only once
            // per unit in the results.
            var results = new ParameterRequests().OTAGetUnitsParameters(new[] { unit, bare, unknown }, new[] { "SpeedLimit", "ReportInterval", "Odometer", "ApnName", "GpsFilter" });
            var of = results.Where(r => r.UnitID == unit).ToDictionary(r => r.ParameterName);

            // The unknown and bare units are flagged on their rows rather than left out of the
            // results.
            Assert.True(results.Where(r => r.UnitID == unknown).All(r => r.UnitDoesNotExist));
            Assert.True(results.Where(r => r.UnitID == bare).All(r => r.UnitDoesNotHaveCachedSoftwareVersion));
            // GpsFilter is not supported on firmware 5300, although the 5400 list in
            // GetParameterList_ByUnitOrFirmware includes it.
            Assert.True(of["GpsFilter"].ParameterNotSupported);
            Assert.True(of["SpeedLimit"].ParameterValue == "90" && of["SpeedLimit"].TaskID == null);
            // Stale or timeless cached values are still returned, but with a TaskID for a fresh
            // read; ApnName, never cached, gets a null value and a TaskID.
            Assert.True(of["ReportInterval"].ParameterValue == "60" && of["ReportInterval"].TaskID != null);
            Assert.True(of["Odometer"].ParameterValue == "1234" && of["Odometer"].TaskID != null);
            Assert.True(of["ApnName"].ParameterValue == null && of["ApnName"].TaskID != null);
            // One Next() call yields the reads for the three missing or stale names; they are
            // sorted before comparing because their queue order is not asserted.
            var reads = UplinkQueue.Next().Cast<ReadParamTaskMessage>();
            Assert.Equal(new[] { "ApnName", "Odometer", "ReportInterval" }, reads.Select(m => m.ParameterName).OrderBy(n => n));

            // A null name list requests every parameter, so the row count equals the length of the
            // merged list from GetFullParameterList(false).
            var all = new ParameterRequests().OTAGetUnitsParameters(new[] { unit }, null);
            Assert.Equal(new ParameterRequests().GetFullParameterList(false).Length, all.Length);
            Assert.Equal("90", all.Single(r => r.ParameterName == "SpeedLimit").ParameterValue);
        }

        [Fact]
        public void OTAGetAllUnitsParameters_ReadsEveryParameterOfEachUnitsFirmware_OrFaultsForOneBadUnit()
        {
            UplinkQueue.Drain();
            int prefix = CoreWorld.NewPrefix();
            // Firmware 4100 and 5348 define different parameter sets: the asserts show 3 read
            // tasks for v4 and 5 for v5, 8 in one queued batch.
            int v4 = CoreWorld.AddUnit(prefix * 10 + 1, 500, 4100), v5 = CoreWorld.AddUnit(prefix * 10 + 2, 500, 5348), bare = CoreWorld.AddUnit(prefix * 10 + 3, 500, null);

            var results = new ParameterRequests().OTAGetAllUnitsParameters(new[] { v4, v5, bare });
            Assert.Equal(3, results.Count(r => r.UnitID == v4 && r.TaskID != null));
            Assert.Equal(5, results.Count(r => r.UnitID == v5 && r.TaskID != null));
            Assert.True(results.Single(r => r.UnitID == bare).UnitDoesNotHaveCachedSoftwareVersion);
            Assert.Equal(8, UplinkQueue.Next().Length);

            // Within a batch a unit without a cached version only marks its own row; passed alone
            // it faults the call with NoSuchVersion, and an ID never added faults with
            // NoSuchUnitID.
            Assert.Equal(ServiceFaultType.NoSuchUnitID, Fault(s => s.OTAGetAllUnitsParameters(new[] { prefix * 10 + 4 })).Detail.FaultType);
            Assert.Equal(ServiceFaultType.NoSuchVersion, Fault(s => s.OTAGetAllUnitsParameters(new[] { bare })).Detail.FaultType);
        }

        [Fact]
        public void OTASetUnitsParameters_SetsSupportedParameters_WithReadBackTasks_SortedByUnitAndName()
        {
            UplinkQueue.Drain();
            int prefix = CoreWorld.NewPrefix();
            int v4 = CoreWorld.AddUnit(prefix * 10 + 1, 500, 4100), v5 = CoreWorld.AddUnit(prefix * 10 + 2, 500, 5348);
            var parameters = new[]
            {
                new Parameter { Name = "SpeedLimit", Value = (byte)80 },
                new Parameter { Name = "ApnName", Value = "fleet.apn" },
                new Parameter { Name = "ReportInterval", Value = (short)30 }
            };

            // Units are passed as v5 then v4, yet the results come back ordered by unit ID and
            // then by parameter name.
            var results = CoreWorld.Client<IParameters>("ParameterRequests").OTASetUnitsParameters(new[] { v5, v4 }, parameters);

            // ApnName is not supported on 4100, shown as "-"; each other pair echoes its value,
            // giving 6 rows for 2 units times 3 names.
            Assert.Equal(new[] { v4 + ":ApnName:-", v4 + ":ReportInterval:30", v4 + ":SpeedLimit:80", v5 + ":ApnName:fleet.apn", v5 + ":ReportInterval:30", v5 + ":SpeedLimit:80" },
                results.Select(r => r.UnitID + ":" + r.ParameterName + ":" + (r.ParameterNotSupported ? "-" : r.ParameterValue)));
            // Each supported pair gets both a set task and a read-back task.
            Assert.True(results.Where(r => !r.ParameterNotSupported).All(r => r.SetTaskID != null && r.GetTaskID != null));
            // The first Next() batch holds the writes and the second the 5 read-backs, one per
            // supported pair: 6 pairs minus v4's ApnName.
            var writes = UplinkQueue.Next().Cast<WriteParamTaskMessage>().ToArray();
            // The written value keeps the short type it was given.
            Assert.Equal((short)30, writes.First(m => m.ParameterName == "ReportInterval").Value);
            Assert.Equal(5, UplinkQueue.Next().Cast<ReadParamTaskMessage>().Count());
        }

        [Fact]
        public void OTASetUnitsParameters_RefusesDuplicateUnknownReadOnlyAndIllTypedParameters()
        {
            // Each call below is refused as a whole: a repeated name, the read-only Odometer, an
            // unknown name, and SpeedLimit given an Int32 80 where a Byte is expected.
            int unit = CoreWorld.AddUnit(CoreWorld.NewPrefix() * 10, 500, 5348);
            Assert.Equal("There must not be duplicate parameter names.", Fault(s => s.OTASetUnitsParameters(new[] { unit },
                new[] { new Parameter { Name = "SpeedLimit", Value = (byte)1 }, new Parameter { Name = "SpeedLimit", Value = (byte)2 } })).Detail.Message);
            Assert.Contains("Odometer", Fault(s => s.OTASetUnitsParameters(new[] { unit }, new[] { new Parameter { Name = "Odometer", Value = 5 } })).Detail.Message);
            Assert.Contains("Nonsense", Fault(s => s.OTASetUnitsParameters(new[] { unit }, new[] { new Parameter { Name = "Nonsense", Value = 5 } })).Detail.Message);
            Assert.Contains("Name: SpeedLimit, Expected: Byte, Actual: Int32", Fault(s => s.OTASetUnitsParameters(new[] { unit }, new[] { new Parameter { Name = "SpeedLimit", Value = 80 } })).Detail.Message);
        }

        [Fact]
        public void GetParameterList_ByUnitOrFirmware_ListsAllOrWritableParameters()
        {
            int unit = CoreWorld.AddUnit(CoreWorld.NewPrefix() * 10, 500, 5400);
            var service = new ParameterRequests();
            // For a unit on firmware 5400 the list comes in this order; passing true drops
            // SerialNumber.
            Assert.Equal(new[] { "ReportInterval", "SpeedLimit", "Odometer", "ApnName", "GpsFilter", "SerialNumber" }, service.GetParameterList(unit, false).Parameters.Select(p => p.Name));
            Assert.DoesNotContain("SerialNumber", service.GetParameterList(unit, true).Parameters.Select(p => p.Name));
            // The string overload takes a firmware version directly; on 4100 Odometer is read-only
            // and the first parameter ranges from 10 to 3600.
            var fw = CoreWorld.Client<IParameters>("ParameterRequests").GetParameterList("4100", false).Parameters;
            Assert.True(fw.Single(p => p.Name == "Odometer").ReadOnly);
            Assert.Equal(new long[] { 10, 3600 }, new[] { fw[0].MinValue, fw[0].MaxValue });
            // unit + 1 is prefix * 10 + 1, which this test never adds.
            Assert.Equal(ServiceFaultType.NoSuchUnitID, Fault(s => s.GetParameterList(unit + 1, false)).Detail.FaultType);
        }

        [Fact]
        public void GetFullParameterList_MergesTheFirmwares_TheFirstDefinitionOfANameWinning()
        {
            var all = new ParameterRequests().GetFullParameterList(false);
            // Each of the seven names appears once across all firmwares; passing true leaves out
            // the read-only Odometer.
            Assert.Equal(new[] { "ReportInterval", "SpeedLimit", "Odometer", "DriverKeyTimeout", "ApnName", "GpsFilter", "SerialNumber" }, all.Select(p => p.Name));
            Assert.False(all.Single(p => p.Name == "Odometer").IsWritable);
            Assert.DoesNotContain("Odometer", new ParameterRequests().GetFullParameterList(true).Select(p => p.Name));
        }

        [Fact]
        public void DBGetUnitParam_ReadsTheStoredValue()
        {
            int unit = CoreWorld.AddUnit(CoreWorld.NewPrefix() * 10, 500, 5348);
            Cache(unit, "SpeedLimit", "70", DateTime.Now);
            var service = new ParameterRequests();
            // Called in process, so failures surface as plain exceptions rather than faults:
            // ArgumentException for a name with no stored value and NoSuchUnitIDException for an
            // unknown unit.
            Assert.Equal("70", service.DBGetUnitParam(unit, "SpeedLimit"));
            Assert.Throws<ArgumentException>(() => service.DBGetUnitParam(unit, "GpsFilter"));
            Assert.Throws<MelnoLia.Exceptions.NoSuchUnitIDException>(() => service.DBGetUnitParam(unit + 1, "SpeedLimit"));
        }
    }
}
