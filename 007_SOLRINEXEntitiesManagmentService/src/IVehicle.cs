/*
 * WCF service contract with two operations: text for an integer, and a CompositeType round trip.
 */
using System.ServiceModel;

namespace SOLRINEX.EntitiesManagment.Services
{
    [ServiceContract]
    public interface IVehicle
    {
        [OperationContract]
        string GetData(int value);

        [OperationContract]
        CompositeType GetDataUsingDataContract(CompositeType composite);
    }
}
