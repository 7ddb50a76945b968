/*
 * Handles task operations for units. Status and task-list queries go straight to Tasks in the data
 * layer. UpdateTask packs a list of task updates into one DataTable and sends it to Tasks in a
 * single call. GetTaskMessage rebuilds the protocol message for a stored task from its type and
 * its raw Data bytes; some task types also look up the device's software version through Packages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using SOLRINEX.Framework.Protocol.App.Interface.Messages.Unit.Tasks;
using SOLRINEX.Framework.Protocol.App.Messages.Unit.Tasks;
using MelnoLia.Common.Contracts;
using MelnoLia.Common.Entities;
using MelnoLia.Dal;

namespace MelnoLia.BLL
{
    public static class UnitTasks
    {
        #region Public methods
        /// <summary>
        /// Returns the status of the specified task.
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="CertificateName"></param>
        /// <param name="requestId"></param>
        /// <returns></returns>
        public static spDMLGetTaskStatusResult GetTaskStatus(Guid TaskID, string CertificateName, Guid requestId)
        {
            // FirstOrDefault gives the default value, null for a class, when the status query
            // returns no rows, so callers must check for it.
            return Tasks.GetTaskStatus(TaskID, CertificateName, requestId).FirstOrDefault();
        }

        /// <summary>
        /// Returns an array of tasks for a specific unit.
        /// For UnitID = 0, all the tasks of all the Units will be returned.
        /// </summary>
        /// <param name="CertificateName"></param>
        /// <param name="requestId"></param>
        /// <param name="unitId"></param>
        /// <param name="taskFilter"></param>
        /// <returns></returns>
        public static Task[] GetUnitTasks(string CertificateName, Guid requestId, int unitId, TaskFilter taskFilter)
        {
            return Tasks.GetUnitTasks(CertificateName, requestId, unitId, taskFilter);
        }

        /// <summary>
        /// Returns an array of tasks for all units.
        /// </summary>
        /// <param name="CertificateName"></param>
        /// <param name="requestId"></param>
        /// <param name="taskFilter"></param>
        /// <returns></returns>
        public static Task[] GetTasks(string CertificateName, Guid requestId, TaskFilter taskFilter)
        {
            // Passes unit id 0 so that GetUnitTasks returns the tasks of every unit.
            return GetUnitTasks(CertificateName, requestId, 0, taskFilter);
        }


        /// <param name="certificateName"></param>
        /// <param name="requestId"></param>
        /// <param name="tasks"></param>
        /// <returns>Returns the TaskId of each task that was set.</returns>
        public static List<UpdateTaskResult> UpdateTask(string certificateName, Guid requestId, List<UpdateTask> tasks)
        {
            // Rows.Add below fills columns by position, so the order of these columns and their
            // types must stay in step with the argument order in the loop.
            DataTable uplinkTasks = new DataTable("UplinkTasks");
            uplinkTasks.Columns.Add("TaskID", typeof(Guid));
            uplinkTasks.Columns.Add("TaskStatus", typeof(short));
            uplinkTasks.Columns.Add("TotalPackets", typeof(short));
            uplinkTasks.Columns.Add("PacketsCompleted", typeof(short));
            uplinkTasks.Columns.Add("RetryCounter", typeof(int));
            uplinkTasks.Columns.Add("RetryDelayed", typeof(bool));
            uplinkTasks.Columns.Add("TimeoutSec", typeof(short));
            uplinkTasks.Columns.Add("TxCount", typeof(int));
            uplinkTasks.Columns.Add("LatestTxTime", typeof(DateTime));
            uplinkTasks.Columns.Add("FirstTxTime", typeof(DateTime));
            uplinkTasks.Columns.Add("NextTxTime", typeof(DateTime));

            // An empty list still yields an empty table, which is passed on to Tasks.UpdateTask.
            foreach (UpdateTask t in tasks)
                uplinkTasks.Rows.Add(t.TaskId, t.Status, t.TotalPackets, t.PacketsCompleted, t.RetryCounter, t.RetryDelayed,
                     t.TimeoutSec, t.TxCount, t.LatestTxTime, t.FirstTxTime, t.NextTxTime);

            // Every row goes to the data layer in this one call, not one call per task.
            return Tasks.UpdateTask(certificateName, requestId, uplinkTasks);

        }

        /// <summary>
        /// Picks the message type from task.TaskType; each branch reads task.Data in its own
        /// format.
        /// </summary>
        public static BaseTaskMessage GetTaskMessage(Task task)
        {
            switch (task.TaskType)
            {
                case TaskType.V5SoftwareUpgrade:
                    // BitConverter reads the first four bytes of Data with the machine's byte
                    // order, so on a little-endian host the bytes 10 00 00 00 give 16. It throws
                    // if Data is null or shorter than four bytes. This branch also looks up the
                    // unit's software version and passes the stored PacketsCompleted.
                    return new V5SoftwareUpgradeTaskMessage(task.UnitId, task.TaskId,
                        BitConverter.ToInt32(task.Data, 0),
                        PackageOperations.IsHexDevice(Packages.GetDeviceSoftwareVersion(task.UnitId)),
                        task.PacketsCompleted);

                // Unlike V5, this branch passes only the integer from Data, with no version lookup
                // and no PacketsCompleted.
                case TaskType.V6SoftwareUpgrade:
                    return
                        new V6SoftwareUpgradeTaskMessage(task.UnitId, task.TaskId,
                                                         BitConverter.ToInt32(task.Data, 0));

                // Uses the same Int32 decoding of Data as V5. The version lookup here feeds
                // Profiles.IsNewVersion instead of the HEX check.
                case TaskType.ProfileUpload:
                    return new ProfileUploadTaskMessage(task.UnitId, task.TaskId, BitConverter.ToInt32(task.Data, 0),
                        Profiles.IsNewVersion(Packages.GetDeviceSoftwareVersion(task.UnitId)),
                        task.PacketsCompleted);

                case TaskType.VspUpload:
                    return new VspUploadTaskMessage(task.UnitId, task.TaskId, BitConverter.ToInt32(task.Data, 0));

                // The whole Data array is read as ASCII and becomes the parameter name; any byte
                // above 127 comes out as '?'.
                case TaskType.ReadParam:
                    return new ReadParamTaskMessage(task.UnitId, task.TaskId, Encoding.ASCII.GetString(task.Data));

                case TaskType.WriteParam:
                    // Data must hold a BinaryFormatter-serialized Tuple<string, object, bool>; any
                    // other type fails the cast with InvalidCastException.
                    var contarct = (Tuple<string, object, bool>)
                        new BinaryFormatter().Deserialize(new MemoryStream(task.Data));
                    // The tuple items map to the name, value and ReloadFromFlash arguments, in the
                    // same order CreateSetParamTasks uses.
                    return new WriteParamTaskMessage(task.UnitId, task.TaskId, contarct.Item1, contarct.Item2, contarct.Item3);
                default:
                    // Any task type not listed above, including new ones, throws here and gets no
                    // message.
                    throw new ArgumentOutOfRangeException("task.TaskType", task.TaskType, "Unrecognized task type.");
            }
        }
        #endregion
    }
}
