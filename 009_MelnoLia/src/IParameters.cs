using System.ServiceModel;
using MelnoLia.Common.Contracts;
using MelnoLia.Common.Entities;
using MelnoLia.Contracts;

namespace MelnoLia
{
    /// <summary>
    /// WCF needs unique operation names, so the string overload of GetParameterList is exposed as
    /// GetFWParameterList. Without that Name the service fails to open. The unit-based read and
    /// write operations take arrays and return one result type per call.
    /// </summary>
    [ServiceContract]
    public interface IParameters
    {

        /// <summary>
        /// Gets parameter values from specified units.
        /// </summary>
        /// <param name="unitIDs">The unit ids to read parameters from.</param>
        /// <param name="parameterNames">The parameters to read.</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        GetParameterResult[] OTAGetUnitsParameters(int[] unitIDs, string[] parameterNames);
        /// <summary>
        /// Gets all parameter values from specified units.
        /// </summary>
        /// <param name="unitIDs">The unit ids to read parameters from.</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        GetParameterResult[] OTAGetAllUnitsParameters(int[] unitIDs);

        /// <summary>
        /// Sets parameter values in specified units.
        /// </summary>
        /// <param name="unitIDs">The unit ids to write parameters to.</param>
        /// <param name="parameters">The parameters with their values to write.</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        SetParameterResult[] OTASetUnitsParameters(int[] unitIDs, Parameter[] parameters);


        /// <summary>
        /// Retrieves a list of parameters from specific unit.
        /// </summary>
        /// <param name="unitID">The unit ID.</param>
        /// <param name="onlyWritable">if set to <c>true</c> setting all parameters.</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        ParameterListCompositeType GetParameterList(int unitID, bool onlyWritable);

        /// <summary>
        /// Retrieves a list of parameters from specific FW version.
        /// </summary>
        /// <param name="fwVersion">The FW version.</param>
        /// <param name="onlyWritable">if set to <c>true</c> setting all parameters.</param>
        [OperationContract(Name = "GetFWParameterList")]
        [FaultContract(typeof(ServiceFault))]
        ParameterListCompositeType GetParameterList(string fwVersion, bool onlyWritable);

        /// <summary>
        /// Retrieves the full list of parameters.
        /// </summary>
        /// <param name="onlyWritable">if set to <c>true</c> setting all parameters.</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        ParameterIdentifier[] GetFullParameterList(bool onlyWritable);
    }
}
