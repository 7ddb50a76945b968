/*
 * Declares the WCF profile service. It covers registering, listing, reading, activating and
 * deactivating profiles, plus over-the-air operations that write a profile to one or many units,
 * read a unit's profile version or shut a unit down. Every operation declares ServiceFault as its
 * fault contract.
 */
using System.ServiceModel;
using MelnoLia.Common.Contracts;
using MelnoLia.Contracts;
using MelnoLia.Contracts.ContractTypes;

namespace MelnoLia
{
    [ServiceContract]
    public interface IProfiles
    {
        /// <summary>
        /// Registers a new profile
        /// </summary>
        /// <returns>With the ProfileID updated</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CompositeType ProfileRegister(string Name, string profileXML, int HWVersion, int ProfileNumber, int ProfileVersion);


        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        ProfileListCompositeType GetProfileList(bool activeOnly);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CompositeType ProfileActivate(int ID);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ProfileCompositeType GetProfileData(int ID);

        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        CompositeType ProfileDeactivate(int ID);

        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        CompositeType OTAWriteUnitProfile(int unitId, int profileId);

        /// <summary>
        /// WCF operation names must be unique, so this array overload is exposed as
        /// OTAWriteUnitsProfile, while the single-unit overload keeps the name OTAWriteUnitProfile.
        /// </summary>
        [OperationContract(Name = "OTAWriteUnitsProfile")]
        [FaultContract(typeof(ServiceFault))]
        BulkInsertCompositeType<UplinkTask> OTAWriteUnitProfile(int[] unitIds, int profileId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CompositeType OTAGetUnitProfileVersion(int unitId);

        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        CompositeType OTAUnitShutDown(int unitId);
    }
}
