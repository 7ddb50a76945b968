/*
 * Serves task requests: status lookup, task listing per unit or by filter, cancellation and status
 * updates. Each runs through TimedLog.Return with an operation name and its arguments before
 * handing off to UnitTasks. Each instance carries the caller's certificate name and one request ID
 * shared by all its calls. Both cancel overloads end in a single batch update to UserCanceled, and
 * UpdateTask adds checks for single-task updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;

using SOLRINEX.Framework.Protocol.App.Interface.Messages.Unit.Tasks;
using SOLRINEX.Framework.Protocol.App.Messages.Unit.Tasks;
using SOLRINEX.ServiceModel.Dispatcher;
using MelnoLia.BLL;
using MelnoLia.Common.Entities;
using MelnoLia.Contracts;
using MelnoLia.Exceptions.Tasks;
using MelnoLia.Utilities;

using Task = MelnoLia.Common.Entities.Task;
using UpdateTask = MelnoLia.Common.Contracts.UpdateTask;

namespace MelnoLia
{
    [ErrorHandlerBehaviour(ExceptionToFaultConverter = typeof(ServiceFaultConverter))]
    public class TaskRequests : ITasks
    {
		private string certificateName;
		private Guid requestId;

		/// <summary>
		/// The identity name is empty when no security context exists. The new request ID stamps
		/// every result this instance returns.
		/// </summary>
		public TaskRequests()
		{
            certificateName = ServiceSecurityContext.Current == null ? String.Empty : ServiceSecurityContext.Current.PrimaryIdentity.Name;
			requestId = Guid.NewGuid();
		}

        #region ITasks Members

        [WebGet]
		public TaskStatusCompositeType GetTaskStatus(Guid taskId)
		{
			return TimedLog.Return(
				requestId, 
				"TaskRequests.GetTaskStatus",
				new { taskId },
                delegate()
                {
                    spDMLGetTaskStatusResult result = UnitTasks.GetTaskStatus(taskId, certificateName, requestId);

                    // The stored status number is cast straight to the TaskStatus enum and
                    // returned with the change time and percentage.
                    return new TaskStatusCompositeType(requestId, (TaskStatus)result.Status, result.StatusChangeTime, result.PrecetageDone.Value);
                });
		}

		[WebGet]
		public TaskListCompositeType GetTasks(int unitID, MelnoLia.Common.Entities.TaskFilter taskFilter)
		{
			return TimedLog.Return(
				requestId, 
				"TaskRequests.GetUnitTasks",
				new { unitID, taskFilter },
				delegate()
				{
					return new TaskListCompositeType(requestId, UnitTasks.GetUnitTasks(certificateName,requestId, unitID, taskFilter));
				});
		}

        [WebGet]
        public TaskListCompositeType GetTasks(MelnoLia.Common.Entities.TaskFilter taskFilter)
        {
            return TimedLog.Return(
                requestId,
                "TaskRequests.GetTasks",
                new { taskFilter },
                delegate()
                {
                    return new TaskListCompositeType(requestId, UnitTasks.GetTasks(certificateName, requestId, taskFilter));
                });
        }

        [WebGet]
        public UpdateTaskResultCompositeType CancelTask(Guid[] taskIds)
        {
            return TimedLog.Return(
                requestId,
                "TaskRequests.CancelTasks",
                new { taskIds },
                delegate()
                {
                   // Every ID becomes an UpdateTask with status UserCanceled, and all are sent in
                   // one UnitTasks.UpdateTask call. This path skips the single-task checks in
                   // UpdateTask below.
                   var tasks = new List<UpdateTask>(taskIds.Length);
                   tasks.AddRange(taskIds.Select(task => new UpdateTask(task) { Status = TaskStatus.UserCanceled }));

                    return new UpdateTaskResultCompositeType(requestId, UnitTasks.UpdateTask(certificateName, requestId, tasks));
                });
        }

		[WebGet]
		public UpdateTaskResultCompositeType CancelTask(Guid taskId)
		{
			return TimedLog.Return(
				requestId,
				"TaskRequests.CancelTask",
				new { taskId },
				delegate()
				{
					// Delegates to the array overload, so the call also runs inside that
					// overload's own TimedLog.Return.
					return CancelTask(new Guid[] { taskId });
				});
		}

		public UpdateTaskResultCompositeType UpdateTask(List<UpdateTask> tasks)
		{
			return TimedLog.Return(
				requestId,
				"TaskRequests.UpdateTaskStatus",
				new { tasks },
				delegate()
				{
					UpdateTaskResultCompositeType result = new UpdateTaskResultCompositeType(requestId, UnitTasks.UpdateTask(certificateName, requestId, tasks));

					// The checks run only when exactly one result comes back, pairing it with
					// tasks[0]. Batch results are returned unchecked.
					if (result.UpdatedTasks.Count == 1)
					{
						if (result.UpdatedTasks[0].IsTaskExists.Value == false)
							throw new ArgumentException(string.Format("Task id {0} does not exist", result.UpdatedTasks[0].TaskID.ToString()), "TaskID");

						// The transition is refused, naming the old and requested statuses, when a
						// status was requested, the stored old status differs from it, and the
						// store reports no change.
						if (tasks[0].Status.HasValue && result.UpdatedTasks[0].OldTaskStatus.Value!= tasks[0].Status.GetHashCode()  && result.UpdatedTasks[0].IsChange.Value == false)
							throw new CantChangeTaskStatusException(((TaskStatus)result.UpdatedTasks[0].OldTaskStatus.Value).ToString(), tasks[0].Status.Value.ToString());
					}

					return result;
				});

		}

        #endregion

        /// <summary>
        /// Reuses the logged GetTasks with the Active filter and turns each returned task into a
        /// protocol message through UnitTasks.GetTaskMessage.
        /// </summary>
        public BaseTaskMessage[] GetActiveTasks(int unitID)
        {
			var taskCompositeResult = GetTasks(unitID, TaskFilter.Active).Tasks;

           return taskCompositeResult.Select(UnitTasks.GetTaskMessage).ToArray();            
        }
    }
}
