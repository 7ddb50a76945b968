using System.ServiceModel;
using MelnoLia.Common.Entities;
using MelnoLia.Contracts;

namespace MelnoLia
{
    /// <summary>
    /// The unit ID filter is a string here, while the other contracts take integer unit IDs.
    /// </summary>
    [ServiceContract]
    public interface ICommon
    {
        /// <summary>
        /// Gets the list of devices.
        /// </summary>
        /// <param name="unitId">Unit ID filter</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Device[] GetDeviceList(string unitId);
    }
}
