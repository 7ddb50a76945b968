using System.ServiceModel;
using MelnoLia.Common.Contracts;
using MelnoLia.Common.Entities;
using MelnoLia.Common.Entities.Packages;
using MelnoLia.Contracts;
using Package = MelnoLia.Common.Entities.Package;

namespace MelnoLia
{
    /// <summary>
    /// WCF builds message element names from parameter names, so renaming a parameter such as
    /// supportedDeviceVersionIDs breaks existing clients.
    /// </summary>
    [ServiceContract]
    public interface IPackage
    {
        /// <summary>
        /// Adds a package definition to database
        /// </summary>
        /// <param name="description">The package description</param>
        /// <param name="availabilityTypeID">Availability type ID</param>
        /// <param name="supportedDeviceVersionIDs">Supported device version IDs</param>
        /// <param name="modules">Package modules</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void AddNewPackage(int version, string description, int availabilityTypeID, int[] supportedDeviceVersionIDs, int? restartTimeout, PackageModule[] modules);




        /// <summary>
        /// Takes the same metadata as AddNewPackage, without modules or restartTimeout, plus the
        /// isRetired flag.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdatePackageMetadata(int version, string description, int availabilityTypeID, int[] supportedDeviceVersionIDs, bool isRetired);

        /// <summary>
        /// The GA package is kept per device version ID, not per unit.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Package GetLatestGAPackage(int deviceVersionID);

        /// <summary>
        /// Links a device version to an existing package by its version number.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetLatestGAPackage(int deviceVersionID, int packageVersion);

        /// <summary>
        /// Retrieves the list of packages
        /// </summary>        
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Package[] GetPackageList(bool includeRetired);

        /// <summary>
        /// Retrieves the list package availability types and device versions
        /// </summary> 
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        LookupTables GetLookupTables();

        /// <summary>
        /// Retrieves the list of device version definitions.
        /// </summary> 
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DeviceVersion[] GetDeviceVersions();

        /// <summary>
        /// Performs OTA update of specified version to the specified devices.
        /// </summary>
        /// <param name="packageVersion">The package version.</param>
        /// <param name="unitIDs">The unit ids to upgrade.</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        TaskToken[] OTAUpgradeDeviceSoftware(int packageVersion, int[] unitIDs);

        /// <summary>
        /// Returns the firmware as a byte array. The hex flag is passed to the implementation as it
        /// stands.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        byte[] GetV5Firmware(int packageVersion, bool hex);
    }
}
