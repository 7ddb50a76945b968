using System.Collections.Generic;
using System.ServiceModel;
using MelnoLia.Common.Contracts;
using MelnoLia.Contracts;
using MelnoLia.Contracts.ContractTypes;

namespace MelnoLia
{
    /// <summary>
    /// The single and bulk forms use different method names, so no explicit operation Name is
    /// needed. Parameter names, including IMEISerial, which matches its type name, are part of the
    /// wire contract. Clients may see the List results as arrays, depending on how their proxies
    /// are generated.
    /// </summary>
    [ServiceContract]
    public interface IRegistration
    {
        /// <summary>
        /// Registers a unit to receive uplinks
        /// </summary>
        /// <param name="unitId">The unit ID</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        CompositeType UnitRegister(int unitId);

        /// <summary>
        /// Enrolls a new units by their IMEI and serialnumber
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        BulkInsertCompositeType<UnitIMEI> NewUnitsEnrollment(List<IMEISerial> IMEISerial);

        /// <summary>
        /// Enrolls a new unit by its IMEI and serialnumber
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        CompositeType NewUnitEnrollment(string IMEI, string SerialNumber);

        /// <summary>
        /// Deregisters a unit to receive uplinks
        /// </summary>
        /// <param name="unitId">The unit ID</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        CompositeType UnitDeregister(int unitId);

        /// <summary>
        /// Registers an adaptor for a single unit
        /// </summary>
        /// <param name="unitID">The unit ID</param>
        /// <param name="adaptorName">The Adapter Name</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        CompositeType AdaptorRegisterUnit(int unitID, string adaptorName);

 
        /// <summary>
        /// Registers multiple units with an adaptor
        /// </summary>
        /// <param name="units">A list of unitIDs</param>
        /// <returns>A list of UnitIDs that were registered</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<AdaptorRegistration> AdaptorRegisterUnits(string adaptorName, int[] units);

        /// <summary>
        /// Deregisters multiple units from an adaptor
        /// </summary>
        /// <param name="units">A list of unitIDs</param>
        /// <returns>The list of units that were deregistered</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<AdaptorRegistration> AdaptorDeRegisterUnits(string adaptorName, int[] units);
        /// <summary>
        /// Deregisters an adaptor for a single unit
        /// </summary>
        /// <param name="unitID">The unit ID</param>
        /// <param name="adaptorName">The Adapter Name</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        CompositeType AdaptorDeRegisterUnit(int unitID, string adaptorName);

        /// <summary>
        /// Returns a list of adaptors defined in the system.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        AdaptorsListCompositeType GetAdaptors();
    }
}
