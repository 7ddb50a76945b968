/*
 * Tests the package service: adding packages, metadata rules, the latest GA package per device
 * version, lookups and software upgrades queued to UplinkQueue. A v6 package is written to a
 * folder under MELNOLIA_PACKAGES before it is stored, while a v5 package is stored only. Calls
 * made in process through new PackageRequests() raise the business layer's own exceptions, which
 * Throws matches by class name. The same calls through the endpoint arrive as
 * FaultException<ServiceFault>, which Fault catches. Versions are random, so packages made by
 * different tests do not collide.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using MelnoLia;
using MelnoLia.Common.Entities;
using SOLRINEX.Framework.Protocol.App.Messages.Unit.Tasks;
using Xunit;

namespace Tests
{
    [Collection("uplink queue")]
    public class PackageServiceTests
    {
        /// <summary>
        /// Random is not thread-safe, so both calls in NewVersion run under a lock on it.
        /// </summary>
        static readonly Random random = new Random();

        static int NewVersion()
        {
            // For example, 1234 and 57 give 571234. The low four digits range from 1000 to 9998
            // and the rest from 1 to 199, so versions range from 11000 to 1999998.
            lock (random) return random.Next(1000, 9999) + 10000 * random.Next(1, 200);
        }

        /// <summary>
        /// The module is named "m" plus the file name and is installed under /opt; its content is
        /// the ASCII bytes of the text, "data" by default.
        /// </summary>
        static PackageModule Module(string file, string content = "data") =>
            new PackageModule { Name = "m" + file, Version = 1, FileName = file, DevicePath = "/opt/" + file, Content = System.Text.Encoding.ASCII.GetBytes(content) };

        /// <summary>
        /// Stores through the in-process service a package that supports device version 500 only
        /// and gives no reset value.
        /// </summary>
        static int V5Package(params PackageModule[] modules)
        {
            int version = NewVersion();
            new PackageRequests().AddNewPackage(version, "v5", 1, new[] { 500 }, null, modules);
            return version;
        }

        /// <summary>
        /// Opens a new endpoint channel for each call, and the call must raise a service fault.
        /// </summary>
        static FaultException<ServiceFault> Fault(Action<IPackage> call) =>
            Assert.Throws<FaultException<ServiceFault>>(() => call(CoreWorld.Client<IPackage>("PackageRequests")));

        /// <summary>Asserts that the call throws the exception class named (most of the Dal's and BLL's are internal).</summary>
        static void Throws(string exceptionClass, Action call) =>
            Assert.Equal(exceptionClass, Assert.ThrowsAny<Exception>(call).GetType().Name);

        [Fact]
        public void AddNewPackage_V6_WritesTheFolderModulesAndFileList_ThenStoresThePackage()
        {
            int version = NewVersion();
            // Adds a v6 package through the endpoint with two modules and the reset value 30.
            CoreWorld.Client<IPackage>("PackageRequests").AddNewPackage(version, "six", 1, new[] { 600 }, 30, new[] { Module("fw.bin"), Module("unit.cfg", "speed=90") });

            // The folder is named by the version, padded to four digits; NewVersion never goes
            // below 11000, so no padding applies here.
            string folder = Path.Combine(Environment.GetEnvironmentVariable("MELNOLIA_PACKAGES"), version.ToString("0000"));
            Assert.Equal("speed=90", File.ReadAllText(Path.Combine(folder, "unit.cfg")));
            // Each module gives a "+" line with its file name, device path and a 32-character hex
            // digest of its content, and the reset value adds a final "reset 30" line.
            Assert.Equal(new[] { "+ fw.bin /opt/fw.bin 8d777f385d3dfec8815d20f7496026dc", "+ unit.cfg /opt/unit.cfg a3f0e0fc12060188312464c88837091b", "reset 30" },
                File.ReadAllLines(Path.Combine(folder, "fileList.txt")));
            Assert.Equal(new[] { 600 }, new PackageRequests().GetPackageList(false).Single(p => p.Version == version).SupportedDeviceVersionIDs);
        }

        [Fact]
        public void AddNewPackage_V5_StoresThePackageOnly_AndRefusesAnExistingVersion()
        {
            int version = V5Package(Module("fw.hex"));
            // A v5 package leaves no folder behind.
            Assert.False(Directory.Exists(Path.Combine(Environment.GetEnvironmentVariable("MELNOLIA_PACKAGES"), version.ToString("0000"))));
            // Adding a version that is already stored gives a UniqueKeyViolation fault.
            Assert.Equal(ServiceFaultType.UniqueKeyViolation, Fault(s => s.AddNewPackage(version, "again", 1, new[] { 500 }, null, new[] { Module("fw.hex") })).Detail.FaultType);
        }

        [Fact]
        public void AddNewPackage_ChecksItsArguments_AndDeletesTheFolderWhenStoringFails()
        {
            Assert.Equal("at least one module must be provided", Fault(s => s.AddNewPackage(NewVersion(), "x", 1, new[] { 600 }, null, new PackageModule[0])).Detail.Message);
            // The module is named fileList.txt while the message spells it in lower case, so the
            // test expects the check to ignore case.
            Assert.Equal("module file name must not equal 'filelist.txt'", Fault(s => s.AddNewPackage(NewVersion(), "x", 1, new[] { 600 }, null, new[] { Module("fileList.txt") })).Detail.Message);
            // Only the start of the message is matched for version 0.
            Assert.StartsWith("package version must be positive", Fault(s => s.AddNewPackage(0, "x", 1, new[] { 600 }, null, new[] { Module("a") })).Detail.Message);

            int version = NewVersion();
            // Device version 700 is not among the lookup rows (500 and 600), which gives
            // NoSuchVersion.
            Assert.Equal(ServiceFaultType.NoSuchVersion, Fault(s => s.AddNewPackage(version, "x", 1, new[] { 700 }, null, new[] { Module("a") })).Detail.FaultType);
            // The test expects no folder to be left for a package that failed to store.
            Assert.False(Directory.Exists(Path.Combine(Environment.GetEnvironmentVariable("MELNOLIA_PACKAGES"), version.ToString("0000"))));
        }

        [Fact]
        public void UpdatePackageMetadata_ChangesThePackage_UnderTheDalRules()
        {
            int version = V5Package(Module("fw.hex"));
            var service = new PackageRequests();
            // Raises the availability type from 1 to 2 and changes the description.
            service.UpdatePackageMetadata(version, "beta now", 2, new[] { 500 }, false);
            Assert.Equal("beta now", service.GetPackageList(true).Single(p => p.Version == version).Description);

            // Each refused call below names the exception class that the business layer raises:
            // lowering back to 1, adding 600 to a v5 package, unknown device version 777, unknown
            // availability type 9 and a version never stored.
            Throws("CannotLowerAvailabilityTypeException", () => service.UpdatePackageMetadata(version, "lower", 1, new[] { 500 }, false));
            Throws("V5PackageMustBeOnlyV5Exception", () => service.UpdatePackageMetadata(version, "v6 too", 2, new[] { 500, 600 }, false));
            Throws("NonexistentDeviceVersionIDException", () => service.UpdatePackageMetadata(version, "x", 2, new[] { 777 }, false));
            Throws("NonexistentAvailabilityTypeIDException", () => service.UpdatePackageMetadata(version, "x", 9, new[] { 500 }, false));
            Throws("NonexistentPackageVersionException", () => service.UpdatePackageMetadata(NewVersion(), "x", 2, new[] { 500 }, false));
            // None of the refused calls changed the stored description.
            Assert.Equal("beta now", service.GetPackageList(true).Single(p => p.Version == version).Description);
        }

        [Fact]
        public void LatestGAPackage_IsSetPerDeviceVersion_AndCannotBeRetiredOrDropThatVersion()
        {
            int version = NewVersion();
            var service = new PackageRequests();
            service.AddNewPackage(version, "ga", 3, new[] { 500 }, null, new[] { Module("fw.hex") });
            // Sets this version as the latest GA package for device version 500.
            service.SetLatestGAPackage(500, version);
            var client = CoreWorld.Client<IPackage>("PackageRequests");
            Assert.Equal(version, client.GetLatestGAPackage(500).Version);
            // Device version 600 has no latest GA package, and the endpoint answers null for it.
            Assert.Null(client.GetLatestGAPackage(600));

            // Retiring the latest GA package (last argument true) is refused.
            Throws("CannotRetireLatestGAPackageException", () => service.UpdatePackageMetadata(version, "ga", 3, new[] { 500 }, true));
            // The package does not support device version 600, so setting it as that version's
            // latest gives ArgumentException.
            Assert.Throws<ArgumentException>(() => service.SetLatestGAPackage(600, version));
        }

        [Fact]
        public void GetPackageList_LeavesRetiredPackagesOutUnlessAsked()
        {
            int version = V5Package(Module("fw.hex"));
            var service = new PackageRequests();
            // The last argument true retires the package.
            service.UpdatePackageMetadata(version, "old", 1, new[] { 500 }, true);
            Assert.DoesNotContain(version, service.GetPackageList(false).Select(p => p.Version));
            Assert.Contains(version, CoreWorld.Client<IPackage>("PackageRequests").GetPackageList(true).Select(p => p.Version));
        }

        [Fact]
        public void GetLookupTables_AndGetDeviceVersions_AnswerTheLookupRows()
        {
            var tables = CoreWorld.Client<IPackage>("PackageRequests").GetLookupTables();
            // The names are expected in this order, and device versions are expected as 500 then
            // 600.
            Assert.Equal(new[] { "Alpha", "Beta", "GA" }, tables.AvailabilityTypes.Select(a => a.Name));
            Assert.Equal(new[] { 500, 600 }, new PackageRequests().GetDeviceVersions().Select(v => v.DeviceVersionID));
        }

        [Fact]
        public void OTAUpgradeDeviceSoftware_SplitsV5UnitsIntoHexAndCrc_AndQueuesEachGroup()
        {
            // Drains the queue so that the next two batches are this test's.
            UplinkQueue.Drain();
            int version = V5Package(Module("fw.hex"), Module("fw.crc"));
            int prefix = CoreWorld.NewPrefix();
            // The unit with version 5300 is expected in the hex group and the one with 5348 in the
            // crc group.
            int hex = CoreWorld.AddUnit(prefix * 10 + 1, 500, 5300), crc = CoreWorld.AddUnit(prefix * 10 + 2, 500, 5348);

            // Tokens are expected in the order the unit ids were passed.
            var tokens = new PackageRequests().OTAUpgradeDeviceSoftware(version, new[] { hex, crc });

            Assert.Equal(new[] { hex, crc }, tokens.Select(t => t.UnitID));
            // Each group is queued as its own batch: first the hex unit, then the crc unit.
            var first = UplinkQueue.Next().Cast<V5SoftwareUpgradeTaskMessage>().Single();
            var second = UplinkQueue.Next().Cast<V5SoftwareUpgradeTaskMessage>().Single();
            Assert.Equal(new object[] { hex, true, crc, false, version }, new object[] { first.UnitId, first.IsHex, second.UnitId, second.IsHex, second.PackageVersion });
            // The test expects one stored task row for each unit.
            Assert.Equal(2L, Convert.ToInt64(CoreWorld.Scalar("SELECT COUNT(*) FROM UplinkTasks WHERE UnitId IN (@p0, @p1) AND TaskType = 20", hex, crc)));
        }

        [Fact]
        public void OTAUpgradeDeviceSoftware_OfV6Units_QueuesOneSend()
        {
            UplinkQueue.Drain();
            int version = NewVersion();
            CoreWorld.Client<IPackage>("PackageRequests").AddNewPackage(version, "v6", 1, new[] { 600 }, null, new[] { Module("fw.bin") });
            int prefix = CoreWorld.NewPrefix();
            // v6 units need no software version here.
            int a = CoreWorld.AddUnit(prefix * 10 + 1, 600, null), b = CoreWorld.AddUnit(prefix * 10 + 2, 600, null);
            var tokens = new PackageRequests().OTAUpgradeDeviceSoftware(version, new[] { a, b });
            // Both units go out in one batch, with task ids in the same order as the tokens.
            Assert.Equal(tokens.Select(t => t.TaskID), UplinkQueue.Next().Cast<V6SoftwareUpgradeTaskMessage>().Select(m => m.TaskId));
        }

        [Fact]
        public void OTAUpgradeDeviceSoftware_RefusesMixedVersionsMissingFirmwareAndRetiredPackages()
        {
            // This package holds only a crc module.
            int version = V5Package(Module("fw.crc"));
            int prefix = CoreWorld.NewPrefix();
            int v5 = CoreWorld.AddUnit(prefix * 10 + 1, 500, 5400), v6 = CoreWorld.AddUnit(prefix * 10 + 2, 600, null), bare = CoreWorld.AddUnit(prefix * 10 + 3, 500, null);
            var service = new PackageRequests();
            // Units of device versions 500 and 600 cannot be upgraded in one call.
            Throws("CannotPerformOperationOnSeveralDeviceVersionsException", () => service.OTAUpgradeDeviceSoftware(version, new[] { v5, v6 }));
            // A unit without a software version is refused through the endpoint, and the fault
            // message names its id.
            Assert.Contains(bare.ToString(), Fault(s => s.OTAUpgradeDeviceSoftware(version, new[] { v5, bare })).Detail.Message);
            int hex = CoreWorld.AddUnit(prefix * 10 + 4, 500, 5000);
            // A unit with version 5000 is refused by this crc-only package.
            Throws("DeviceSoftwareVersionNotSupportedByPackageException", () => service.OTAUpgradeDeviceSoftware(version, new[] { hex }));
            service.UpdatePackageMetadata(version, "retired", 1, new[] { 500 }, true);
            // Once retired, the package cannot be used for an upgrade.
            Throws("CannotUpgradeRetiredPackageException", () => service.OTAUpgradeDeviceSoftware(version, new[] { v5 }));
        }

        [Fact]
        public void GetV5Firmware_AnswersTheHexOrCrcModule_OrAFaultWithoutIt()
        {
            int version = V5Package(Module("fw.hex", "hex bytes"));
            // The second argument true asks for the hex module.
            Assert.Equal("hex bytes", System.Text.Encoding.ASCII.GetString(CoreWorld.Client<IPackage>("PackageRequests").GetV5Firmware(version, true)));
            // No crc module is stored, and the fault message is matched exactly.
            Assert.Equal("The requested module could is not present in the specified package.", Fault(s => s.GetV5Firmware(version, false)).Detail.Message);
        }
    }
}
