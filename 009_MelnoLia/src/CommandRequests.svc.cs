/*
 * Sends over-the-air commands to units. It splits the requested unit IDs into three groups:
 * missing units, units with no cached software version, and eligible units. It builds one task
 * token for each pair of eligible unit and selected command, and passes every token to
 * UnitCommands.CreateSetParamTasks in a single call. Each unit's outcome comes back as a
 * SetCommandResult entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using SOLRINEX.Framework.Protocol.App.Interface.Messages.Unit.Tasks;
using SOLRINEX.ServiceModel.Dispatcher;
using MelnoLia.BLL;
using MelnoLia.Common.Contracts;
using MelnoLia.Common.Entities;
using MelnoLia.Contracts;
using MelnoLia.Exceptions;
using MelnoLia.Exceptions.Parameters;
using MelnoLia.Utilities;

namespace MelnoLia
{
    [ErrorHandlerBehaviour(ExceptionToFaultConverter = typeof(ServiceFaultConverter))]
    public class CommandRequests : ICommands
    {
        #region Constructors

        public CommandRequests()
        {
            // Outside a secured WCF call there is no security context, so the name falls back to
            // an empty string. RequestId is a new GUID for each service instance.
            CertificateName = ServiceSecurityContext.Current == null ? "" : ServiceSecurityContext.Current.PrimaryIdentity.Name;
            RequestId = Guid.NewGuid();
        }

        #endregion

        #region Private Properties
        private string CertificateName { get; set; }
        private System.Guid RequestId { get; set; }
        #endregion

        #region ICommands Members

        public SetCommandResult[] OTASendUnitsCommand(int[] unitIds, UnitCommand commandTypes)
        {
            var setCommandResults = new List<SetCommandResult>();

            var nonexistentDeviceIds = PackageOperations.GetNonexistentDeviceIDs(unitIds);
            // With a single requested ID, a missing unit becomes a fault. With several IDs,
            // missing ones become results flagged UnitDoesNotExist, and the remaining IDs carry
            // on.
            if (unitIds.Length == 1 && nonexistentDeviceIds.Length == 1)
                throw new NoSuchUnitIDException(unitIds[0]);

            setCommandResults.AddRange(nonexistentDeviceIds.Select(deviceId => new SetCommandResult() { UnitID = deviceId, UnitDoesNotExist = true }));
            var devices = PackageOperations.GetDevices(unitIds.Except(nonexistentDeviceIds).ToArray());

            // Check for non relevant devices
            var nonRelevantDevices = devices.Where(d => (d.SoftwareVersion == null));
            if (unitIds.Length == 1 && nonRelevantDevices.Count() == 1)
                throw new NoSuchFWVersionException(nonRelevantDevices.First().SoftwareVersion.ToString());

            setCommandResults.AddRange(nonRelevantDevices.Select(d => new SetCommandResult() { UnitID = Int32.Parse(d.ID), UnitDoesNotHaveCachedSoftwareVersion = true }));

            var taskTokens = new List<SetCommandTaskToken>();
            var resetBuffer = new List<SetCommandTaskToken>();

            // Every selected command is paired with every eligible device, and each pair gets its
            // own task GUID.
            foreach (UnitCommand command in commandTypes.GetAllSelectedItems<UnitCommand>())
            {
                foreach (var device in devices.Except(nonRelevantDevices))
                {                    
                    var taskId = Guid.NewGuid();

                    // ReloadUnitReports tokens are appended after all others. For devices 1 and 2
                    // with commands A and ReloadUnitReports, tokens run A/1, A/2,
                    // ReloadUnitReports/1, ReloadUnitReports/2, and the results follow the same
                    // order.
                    if (command == UnitCommand.ReloadUnitReports)
                    {
                        resetBuffer.Add(new SetCommandTaskToken { Command = command, TaskId = taskId, UnitId = Int32.Parse(device.ID) });
                    }
                    else
                    {
                        taskTokens.Add(new SetCommandTaskToken { Command = command, TaskId = taskId, UnitId = Int32.Parse(device.ID) });

                        setCommandResults.Add(new SetCommandResult
                            {
                                UnitID = Int32.Parse(device.ID),
                                CommandName = command.ToString(),
                                SetTaskID = taskId,
                            });
                    }
                }
            }

            if (resetBuffer.Count > 0)
            {
                taskTokens.AddRange(resetBuffer);
                setCommandResults.AddRange(resetBuffer.Select(resetBufferItem => new SetCommandResult
                {
                    UnitID = resetBufferItem.UnitId,
                    CommandName = resetBufferItem.Command.ToString(),
                    SetTaskID = resetBufferItem.TaskId,
                }));
            }

            UnitCommands.CreateSetParamTasks(taskTokens.ToArray());

            return setCommandResults.ToArray();
        }

        public UnitCommand[] GetCommandsList()
        {
            // None is filtered out by comparing names rather than values.
            return EnumExtensions.GetAllItems<UnitCommand>().Where(uc => uc.ToString() != UnitCommand.None.ToString()).ToArray();
        }
        #endregion
    }
}
