/*
 * Tests the command and common services, both in process and through the hosted endpoints that
 * CoreWorld.Client opens, with units seeded in CoreDB under a random prefix. The command test
 * drains UplinkQueue first, then compares the tasks it queues with the results it gets back and
 * the rows stored in UplinkTasks. The certificate test calls the validator directly with no
 * certificate and with an untrusted one.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using MelnoLia;
using MelnoLia.Common.Entities;
using SOLRINEX.Framework.Protocol.App.Interface.Messages.Unit.Tasks;
using SOLRINEX.Framework.Protocol.App.Messages.Unit.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit runs classes of one collection one after another, so this class and
    /// PackageServiceTests never drain or read the shared uplink queue at the same time.
    /// </summary>
    [Collection("uplink queue")]
    public class CommonAndCommandsServiceTests
    {
        [Fact]
        public void GetDeviceList_ThroughTheEndpoint_ListsTheDevicesWhoseIdStartsWithThePrefix()
        {
            int prefix = CoreWorld.NewPrefix();
            CoreWorld.AddUnit(prefix * 10 + 1, 500, 5348);
            CoreWorld.AddUnit(prefix * 10 + 2, 600, null);
            var devices = CoreWorld.Client<ICommon>("CommonRequests").GetDeviceList(prefix.ToString());
            // Sorted, so the order of the answer does not matter; a unit without a software
            // version prints nothing after the colon.
            Assert.Equal(new[] { (prefix * 10 + 1) + ":5348", (prefix * 10 + 2) + ":" }, devices.Select(d => d.ID + ":" + d.SoftwareVersion).OrderBy(s => s));
        }

        [Fact]
        public void GetCommandsList_OffersEveryCommandButNone()
        {
            // The test expects the three commands in this order and no None entry.
            Assert.Equal(new[] { UnitCommand.Reset, UnitCommand.ReloadUnitReports, UnitCommand.ClearEventLog }, new CommandRequests().GetCommandsList());
        }

        [Fact]
        public void OTASendUnitsCommand_ReportsUnknownAndVersionlessUnits_StoresTheTasksAndQueuesThemReloadLast()
        {
            // Drain empties the queue of earlier tasks, so that Next returns only what this test
            // queues.
            UplinkQueue.Drain();
            int prefix = CoreWorld.NewPrefix();
            int good = CoreWorld.AddUnit(prefix * 10 + 1, 500, 5348), noVersion = CoreWorld.AddUnit(prefix * 10 + 2, 500, null), unknown = prefix * 10 + 3;

            // Two commands are combined as flags in one call.
            var results = new CommandRequests().OTASendUnitsCommand(new[] { good, noVersion, unknown }, UnitCommand.ReloadUnitReports | UnitCommand.Reset);

            // The test expects the unknown unit's result first, then the unit without a version,
            // then one result per command for the good unit, Reset before ReloadUnitReports.
            Assert.True(results[0].UnitID == unknown && results[0].UnitDoesNotExist);
            Assert.True(results[1].UnitID == noVersion && results[1].UnitDoesNotHaveCachedSoftwareVersion);
            Assert.Equal(new[] { "Reset", "ReloadUnitReports" }, results.Skip(2).Select(r => r.CommandName));
            Assert.Equal(2L, Convert.ToInt64(CoreWorld.Scalar("SELECT COUNT(*) FROM UplinkTasks WHERE UnitId = @p0 AND TaskType = 88", good)));
            // Takes one batch from the queue: the tasks for the good unit, in the same order as
            // the results, with the reload command last.
            var queued = UplinkQueue.Next().Cast<CommandTaskMessage>().ToArray();
            Assert.Equal(results.Skip(2).Select(r => r.SetTaskID.Value), queued.Select(m => m.TaskId));
            Assert.Equal(UnitCommand.ReloadUnitReports, queued.Last().Command);
        }

        [Fact]
        public void OTASendUnitsCommand_ForOneUnknownUnit_AnswersTheNoSuchUnitIDFaultThroughTheEndpoint()
        {
            // Seeded units end in 1 to 4, so an id ending in 0 under a new prefix belongs to no
            // unit.
            int unknown = CoreWorld.NewPrefix() * 10;
            // Through the endpoint the refusal arrives as a typed fault whose detail carries the
            // fault type and the message.
            var fault = Assert.Throws<FaultException<ServiceFault>>(() => CoreWorld.Client<ICommands>("CommandRequests").OTASendUnitsCommand(new[] { unknown }, UnitCommand.Reset));
            Assert.Equal(ServiceFaultType.NoSuchUnitID, fault.Detail.FaultType);
            Assert.Equal("Unit id #" + unknown + " does not exist", fault.Detail.Message);
        }

        [Fact]
        public void CustomX509CertificateValidator_RefusesAMissingOrUntrustedCertificate()
        {
            // A null certificate gives ArgumentNullException, and a self-signed certificate that
            // no store trusts gives ArgumentException.
            var validator = new CustomX509CertificateValidator("CN=consumer");
            Assert.Throws<ArgumentNullException>(() => validator.Validate(null));
            var selfSigned = new X509Certificate2(Convert.FromBase64String(SelfSignedCertificate));
            Assert.Throws<ArgumentException>(() => validator.Validate(selfSigned));
        }

        // A self-signed certificate (CN=consumer) that no trust store holds.
        const string SelfSignedCertificate =
            "MIICAjCCAWugAwIBAgIUSulbx0ODswmSCGwCMoRJrOVWeqYwDQYJKoZIhvcNAQELBQAwEzERMA8GA1UEAwwIY29uc3VtZXIwHhcNMjYxMjE0MDMxMjM2WhcNMzYxMjExMDMxMjM2WjATMREwDwYDVQQDDAhjb25zdW1lcjCBnzANBgkqhkiG9w0BAQEFAAOBjQAwgYkCgYEAoVBWSA9TOBohWiMNFFgc+aFt7iCQeoWMMUXZZqJfzjycocNbvYPIZUSDGZ8OT5o6xBeXoAhXcwUlJFZENz5n/p2XpgFSCMBwCX50QGxOrA4Z4qX3XQSNUuyFXBqnFJM2oRPbDmACjyic2XVEjfrcBqwJYJ+Bqoj2UZPb7XXoOZsCAwEAAaNTMFEwHQYDVR0OBBYEFPAQow4C7OtlHQ/k2Wfw1xAbapSjMB8GA1UdIwQYMBaAFPAQow4C7OtlHQ/k2Wfw1xAbapSjMA8GA1UdEwEB/wQFMAMBAf8wDQYJKoZIhvcNAQELBQADgYEAkCByWic4VT1IUTr1DLum2fZI19ag9Rx5qZXE1DbqF0nkdPLb7twCV5TeNWdwooGqmGO2xzliTs+brtbIzjCMXvyZUIbdj8k6PLKs4FI15DQumwXXFPL/uakCrDX19187otu56xt1ijTcnFXWe2XImOJpdBGXZxaJ07TZ4V7cw5U=";
    }
}
