/*
 * Turns set-parameter command tokens into new uplink task rows and inserts them all with one bulk
 * copy through BulkInsertManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics.Contracts;
using System.Threading.Tasks;
using MelnoLia.Common.Entities;
using MelnoLia.Common.Entities.BulkTables;
using MelnoLia.Common.Contracts;
using SOLRINEX.Framework.Protocol.App.Interface;

namespace MelnoLia.Dal
{
    public class Commands
    {
        public static void CreateSetParamTasksInDB(IEnumerable<SetCommandTaskToken> commandTokens)
        {
            Contract.Requires(commandTokens != null);
            // The sequence is enumerated by each check and again by the loop, so it must yield the
            // same items every time.
            Contract.Requires(commandTokens.All(t => t.UnitId > 0 ), "Unit id must be greater than zero");
            Contract.Requires(commandTokens.All(t => t.TaskId != Guid.Empty), "Task ID Cannot be empty");

            using (var UplinkTasksTable = new BulkInsertManager<UplinkTasksRow>(new UplinkTasksDataTable()))
            {
                foreach (SetCommandTaskToken t in commandTokens)
                {
                    UplinkTasksRow taskRow = UplinkTasksTable.NewRow();

                    taskRow.UnitId = t.UnitId;
                    taskRow.Status = (short)eTaskStatus.New;
                    // The command's integer value is stored as four bytes in machine byte order;
                    // on little-endian hardware a value of 5 becomes 05 00 00 00.
                    taskRow.Data = BitConverter.GetBytes((int)t.Command);
                    taskRow.StatusChangeTime = DateTime.Now;
                    taskRow.TaskId = t.TaskId;
                    taskRow.TaskType = (short)eDNMCommand.DM_CPM_Set_Param_Req__88_;
                    // Packet and retry counters start at zero for a new task.
                    taskRow.TotalPackets = 0;
                    taskRow.PacketsCompleted = 0;
                    taskRow.RetryCounter = 0;
                    taskRow.RetryDelayed = false;

                    UplinkTasksTable.AddDataRow(taskRow);
                }

                // One write after the loop sends every row; an empty sequence writes nothing, and
                // leaving the using block closes the bulk copy.
                UplinkTasksTable.WriteToDb();
            }

        }

    }
}
