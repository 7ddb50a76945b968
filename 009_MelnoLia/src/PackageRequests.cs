/*
 * Exposes package administration and device-upgrade operations as a service. Each public method
 * checks its arguments with Code Contracts preconditions, then passes a lambda to TimedLog.Run or
 * TimedLog.Return. The same call also receives this instance's RequestId, an operation name and an
 * anonymous object holding the arguments. The lambda calls the static PackageOperations layer. The
 * constructor sets CertificateName and RequestId once per instance, and each logged call here
 * reads RequestId. Exceptions thrown by the contracts or the lambdas leave through the
 * error-handler behaviour named on the class.
 */
using System;
using System.Diagnostics.Contracts;
using System.Linq;
using SOLRINEX.ServiceModel.Dispatcher;
using MelnoLia.BLL;
using MelnoLia.Common;
using MelnoLia.Common.Contracts;
using MelnoLia.Common.Entities;
using MelnoLia.Common.Entities.Packages;
using MelnoLia.Exceptions.Packages;
using MelnoLia.Settings;
using MelnoLia.Utilities;
using System.ServiceModel;

namespace MelnoLia
{
    /// <summary>
    /// Declares ServiceFaultConverter as the exception-to-fault converter for this class, so
    /// contract exceptions and package exceptions thrown below are handled by that converter.
    /// </summary>
    [ErrorHandlerBehaviour(ExceptionToFaultConverter = typeof(ServiceFaultConverter))]
    public class PackageRequests : IPackage
    {
        /* Security context */
        private string CertificateName { get; set; }

        /* Random ID for this request. Found in the log. */
        private Guid RequestId { get; set; }

        /// <summary>
        /// Runs once per instance, so every operation invoked on the same instance logs under the
        /// same RequestId.
        /// </summary>
        public PackageRequests()
        {
            // When WCF has no security context for the call, CertificateName becomes the empty
            // string rather than null.
            CertificateName = ServiceSecurityContext.Current == null
                                  ? ""
                                  : ServiceSecurityContext.Current.PrimaryIdentity.Name;
            RequestId = Guid.NewGuid();
        }
#region Admin methods

        /// <summary>
        /// Validates a whole package and its modules, refuses a version that already exists, then
        /// creates either a V5 or a V6 package depending on the supported device version IDs.
        /// </summary>
        public void AddNewPackage(int version,
                                  string description,
                                  int availabilityTypeID,
                                  int[] supportedDeviceVersionIDs,
                                  int? restartTimeout,
                                  PackageModule[] modules)
        {
            // The preconditions run in order and the first failing one throws its listed exception
            // type. Each null check comes before the checks that dereference the same argument.
            Contract.Requires<ArgumentOutOfRangeException>(version > 0, "package version must be positive");
            Contract.Requires<ArgumentOutOfRangeException>(availabilityTypeID > 0, "availability type ID  must be positive");
            // Zero and null are both accepted for the restart timeout; only a negative value such
            // as -1 is rejected.
            Contract.Requires<ArgumentOutOfRangeException>(restartTimeout == null || restartTimeout.Value >= 0, "restart timeout must be positive, zero or null");
            Contract.Requires<ArgumentNullException>(modules != null);
            Contract.Requires<ArgumentException>(modules.Length > 0, "at least one module must be provided");
            Contract.Requires<ArgumentNullException>(supportedDeviceVersionIDs != null);
            Contract.Requires<ArgumentOutOfRangeException>(supportedDeviceVersionIDs.Any(), "you must specify at least one device version ID");
            Contract.Requires<ArgumentOutOfRangeException>(supportedDeviceVersionIDs.All(v => v > 0), "all supported device version IDs must be positive");
            Contract.Requires<ArgumentNullException>(description != null);
            Contract.Requires<ArgumentException>(description.Length <= 1000, "The description must not exceed 1000 characters");
            // The file name is compared case-insensitively, so "FileList.TXT" is rejected too. A
            // null FileName passes here and is refused by the empty check further down.
            Contract.Requires<ArgumentException>(modules.All(m => !string.Equals(m.FileName, "filelist.txt", StringComparison.OrdinalIgnoreCase)), "module file name must not equal 'filelist.txt'");
            // Module versions must be at least 1; a module with Version 0 rejects the whole call.
            Contract.Requires<ArgumentOutOfRangeException>(modules.All(m => m.Version > 0), "module version must be positive");
            Contract.Requires<ArgumentException>(modules.All(m => !string.IsNullOrWhiteSpace(m.Name)), "module name must not be empty");
            Contract.Requires<ArgumentException>(modules.All(m => !string.IsNullOrEmpty(m.DevicePath) && !m.DevicePath.ContainsWhitespace()), "module device path must not be empty or contain whitespace");
            Contract.Requires<ArgumentException>(modules.All(m => !string.IsNullOrEmpty(m.FileName) && !m.FileName.ContainsWhitespace()), "module file name must not be empty or contain whitespace");
            // These length limits dereference Name, DevicePath and FileName. They depend on the
            // emptiness checks just above having already refused nulls; moving them higher would
            // turn a bad module into a NullReferenceException instead of an ArgumentException.
            Contract.Requires<ArgumentException>(modules.All(m => m.Name.Length <= 100), "module name must not exceed 100 characters");
            Contract.Requires<ArgumentException>(modules.All(m => m.DevicePath.Length <= 256), "module device path must not exceed 256 characters");
            Contract.Requires<ArgumentException>(modules.All(m => m.FileName.Length <= 256), "module file name must not exceed 256 characters");
            Contract.Requires<ArgumentException>(modules.All(m => m.Content != null && m.Content.Length > 0), "module content must not be empty");

            // The lambda only runs after every precondition has passed. The anonymous object
            // passed to the log includes the module array.
            TimedLog.Run
            (
                RequestId,
                "PackageRequests.AddNewPackage",
                new
                {
                    version,
                    description,
                    availabilityTypeID,
                    supportedDeviceVersionIDs,
                    restartTimeout,
                    modules,
                },
                () =>
                {
                    // A duplicate version is refused before anything is created, so neither Create
                    // method is reached for an existing version.
                    if (PackageOperations.Exists(version))
                        throw new PackageAlreadyExistsException();

                    /* If targeting V5 devices, delegate to the V5 BLL API. */
                    if (supportedDeviceVersionIDs.Length == 1 &&
                        supportedDeviceVersionIDs.Single() == 500)
                    {
                        // Only a list containing exactly the single ID 500 takes this path. For
                        // example, {500} goes to V5, while {500, 600} or {600} goes to V6. The V5
                        // call receives neither the restart timeout nor the repository path.
                        PackageOperations.CreateV5Package(version, description, availabilityTypeID, modules);
                    }
                    else
                    {
                        /* Else, target V6 or above. */
                        PackageOperations.CreateV6Package(version, description, availabilityTypeID, supportedDeviceVersionIDs, restartTimeout, modules, DML.Default.RepositoryPath);
                    }
                }
            );
        }

        /// <summary>
        /// Applies the same description and ID rules as package creation, then passes everything,
        /// including the retired flag, to UpdateMetadata. Unlike creation, nothing here checks
        /// whether the version exists first.
        /// </summary>
        public void UpdatePackageMetadata(int version,
                                         string description,
                                         int availabilityTypeID,
                                         int[] supportedDeviceVersionIDs,
                                         bool isRetired)
        {
            Contract.Requires<ArgumentOutOfRangeException>(version > 0, "package version must be positive");
            Contract.Requires<ArgumentOutOfRangeException>(availabilityTypeID > 0, "availability type ID  must be positive");
            Contract.Requires<ArgumentNullException>(supportedDeviceVersionIDs != null);
            Contract.Requires<ArgumentOutOfRangeException>(supportedDeviceVersionIDs.Any(), "you must specify at least one device version ID");
            Contract.Requires<ArgumentOutOfRangeException>(supportedDeviceVersionIDs.All(v => v > 0), "all supported device version IDs must be positive");
            Contract.Requires<ArgumentNullException>(description != null);
            Contract.Requires<ArgumentException>(description.Length <= 1000, "The description must not exceed 1000 characters");

            TimedLog.Run
            (
                RequestId,
                "PackageRequests.UpdatePackageMetadata",
                new
                {
                    version,
                    description,
                    availabilityTypeID,
                    supportedDeviceVersionIDs,
                    isRetired
                },
                () => PackageOperations.UpdateMetadata(version, description, availabilityTypeID, supportedDeviceVersionIDs, isRetired)
            );
        }

        /// <summary>
        /// Returns whatever GetLatestGA yields for the device version; the only local rule is a
        /// positive ID.
        /// </summary>
        [Pure]
        public Package GetLatestGAPackage(int deviceVersionID)
        {
            Contract.Requires<ArgumentOutOfRangeException>(deviceVersionID > 0, "device version ID must be positive");

            return TimedLog.Return
            (
                RequestId,
                "PackageRequests.GetLatestGAPackage",
                new { deviceVersionID },
                () => PackageOperations.GetLatestGA(deviceVersionID)
            );
        }

        /// <summary>
        /// Both IDs must be positive before SetLatestGA is called; any further rules belong to
        /// PackageOperations.
        /// </summary>
        public void SetLatestGAPackage(int deviceVersionID, int packageVersion)
        {
            Contract.Requires<ArgumentOutOfRangeException>(deviceVersionID > 0, "device version ID must be positive");
            Contract.Requires<ArgumentOutOfRangeException>(packageVersion > 0, "package version must be positive");

            TimedLog.Run
            (
                RequestId,
                "PackageRequests.SetLatestGAPackage",
                new
                {
                    deviceVersionID,
                    packageVersion,
                },
                () => PackageOperations.SetLatestGA(deviceVersionID, packageVersion)
            );
        }

#endregion
#region User methods

        [Pure]
        public Package[] GetPackageList(bool includeRetired)
        {
            // The postconditions promise a non-null array. When includeRetired is false, they also
            // promise that no returned package has Retired set.
            Contract.Ensures(Contract.Result<Package[]>() != null);
            Contract.Ensures(includeRetired || Contract.Result<Package[]>().All(p => p.Retired == false));

            var ret = TimedLog.Return
            (
                RequestId,
                "PackageRequests.GetPackageList",
                new { includeRetired },
                () => PackageOperations.GetList(includeRetired)
            );

            return ret;
        }

        [Pure]
        public LookupTables GetLookupTables()
        {
            // Callers may rely on the tables object and both of its arrays being non-null.
            Contract.Ensures(Contract.Result<LookupTables>() != null);
            Contract.Ensures(Contract.Result<LookupTables>().AvailabilityTypes != null);
            Contract.Ensures(Contract.Result<LookupTables>().DeviceVersions != null);

            var ret = TimedLog.Return
            (
                RequestId,
                "PackageRequests.GetLookupTables",
                null,
                () => PackageOperations.GetLookupTables()
            );

            return ret;
        }

        [Pure]
        public DeviceVersion[] GetDeviceVersions()
        {
            Contract.Ensures(Contract.Result<DeviceVersion[]>() != null);

            // Builds the full lookup tables and returns only their DeviceVersions array, so it
            // inherits the non-null guarantee stated for GetLookupTables.
            var ret = TimedLog.Return
            (
                RequestId,
                "PackageRequests.GetDeviceVersions",
                null,
                () => PackageOperations.GetLookupTables().DeviceVersions
            );
            return ret;
        }

        /// <summary>
        /// Creates software-upgrade tasks for a set of units and sends them to the uplink,
        /// returning the created task tokens to the caller.
        /// </summary>
        public TaskToken[] OTAUpgradeDeviceSoftware(int packageVersion, int[] unitIDs)
        {
            Contract.Requires<ArgumentOutOfRangeException>(packageVersion > 0, "package version must be positive");
            Contract.Requires<ArgumentNullException>(unitIDs != null);
            Contract.Requires<ArgumentOutOfRangeException>(unitIDs.Any(), "you must specify at least one unit ID");
            Contract.Requires<ArgumentOutOfRangeException>(unitIDs.All(v => v > 0), "all IDs must be positive");

            var ret = TimedLog.Return
            (
                RequestId,
                "PackageRequests.OTAUpgradeDeviceSoftware",
                new
                {
                    packageVersion,
                    unitIDs,
                },
                () =>
                {
                    // The units are resolved to one common device version. Only 500 and 600
                    // continue; any other value throws UnsupportedDeviceVersionException carrying
                    // that value.
                    var deviceVersion = PackageOperations.GetCommonDeviceVersionOfDevices(unitIDs);
                    if (deviceVersion != 500 &&
                        deviceVersion != 600)
                        throw new UnsupportedDeviceVersionException(deviceVersion);

                    var devs = PackageOperations.GetDevices(unitIDs);

                    if (deviceVersion == 500)
                    {
                        /* First, check if any device has null software version. */
                        var deviceMissingFw = devs.Where(device => device.SoftwareVersion == null);
                        // This check has to come before the split below, because the split reads
                        // SoftwareVersion.Value, which would throw on a null. The offending unit
                        // IDs go into the exception.
                        if (deviceMissingFw.Count() > 0)
                        {
                            throw new MissingFirmwareVersionsException(deviceMissingFw.Select(device => device.ID).ToInts());
                        }

                        /* Then, split into two groups. */
                        var hexDevices =
                            devs.Where(d => PackageOperations.IsHexDevice(d.SoftwareVersion.Value))
                                .Select(d => d.ID).ToInts();
                        // The two filters use complementary predicates, so each device lands in
                        // exactly one group.
                        var crcDevices =
                            devs.Where(d => !PackageOperations.IsHexDevice(d.SoftwareVersion.Value))
                                .Select(d => d.ID).ToInts();

                        /* Ensure all selected devices are on HEX or CRC, not both.
                         * Also checks package exists etc.
                         * If all is valid: create tasks and return them to caller. */
                        PackageOperations.EnsureValidForSoftwareUpgrade(packageVersion, deviceVersion, hexDevices.Any(), crcDevices.Any());
                        // Tasks are created for every requested unit with the flag set to true on
                        // this V5 path. They are then sent in up to two batches, matched by
                        // UnitID. For example, if the hex group is {1, 2} and the CRC group is
                        // {3}, the first send carries the tokens for units 1 and 2 with true, and
                        // the second carries unit 3 with false.
                        var tasks = PackageOperations.CreateSoftwareUpgradeTasks(packageVersion, unitIDs, true);

                        if (hexDevices.Any())
                            PackageOperations.SendV5SoftwareUpgradeTasksToUplink(packageVersion, true, tasks.Where(token => hexDevices.Contains(token.UnitID)));

                        if (crcDevices.Any())
                            PackageOperations.SendV5SoftwareUpgradeTasksToUplink(packageVersion, false, tasks.Where(token => crcDevices.Contains(token.UnitID)));

                        return tasks;
                    }

                    else /* V6 devices */
                    {
                        /* Create tasks etc. */
                        var tasks = PackageOperations.CreateSoftwareUpgradeTasks(packageVersion, unitIDs, false);
                        // On the V6 path the tasks are created with the flag false and all sent in
                        // one call, with no hex/CRC split and no firmware-version check.
                        PackageOperations.SendV6SoftwareUpgradeTasksToUplink(packageVersion, tasks);
                        return tasks;
                    }
                }
            );

            return ret;
        }

        /// <summary>
        /// The hex flag is passed straight to GetV5FirmwareFile, which chooses the file variant to
        /// return as raw bytes.
        /// </summary>
        public byte[] GetV5Firmware(int packageVersion, bool hex)
        {
            Contract.Requires<ArgumentOutOfRangeException>(packageVersion > 0, "package version must be positive");

            var ret = TimedLog.Return
            (
                RequestId,
                "PackageRequests.GetV5Firmware",
                new
                {
                    packageVersion,
                    hex,
                },
                () => PackageOperations.GetV5FirmwareFile(packageVersion, hex)
            );
            return ret;
        }

#endregion
    }
}
