using System.ServiceModel;
using SOLRINEX.Framework.Protocol.App.Interface.Messages.Unit.Tasks;
using MelnoLia.Contracts;

namespace MelnoLia
{

    /// <summary>
    /// Each operation declares ServiceFault. An operation without that declaration cannot return it
    /// to clients as a typed fault.
    /// </summary>
    [ServiceContract]
    public interface ICommands
    {
        /// <summary>
        /// Sends the specified commands to the specified unit.
        /// </summary>
        /// <param name="unitIds">List of unit IDs</param>
        /// <param name="commandTypes">List of command types</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        SetCommandResult[] OTASendUnitsCommand(int[] unitIds, UnitCommand commandTypes);
               
        /// <summary>
        /// Returns every UnitCommand except None. These are the values that can be combined into
        /// commandTypes.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        UnitCommand[] GetCommandsList();
    }
}
