using System;
using System.ServiceModel;
using MelnoLia.Common.Entities;
using MelnoLia.Contracts;

namespace MelnoLia
{
    /// <summary>
    /// GetTasks and CancelTask are overloaded. The unit and array forms are exposed as GetUnitTasks
    /// and CancelTasks so that every operation name stays unique.
    /// </summary>
    [ServiceContract]
    public interface ITasks
    {
        /// <summary>
        /// Gets the tasks status.
        /// </summary>
        /// <param name="taskId">The task id.</param>
        /// <returns>The task status.</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        TaskStatusCompositeType GetTaskStatus(Guid taskId);

        /// <summary>
        /// Gets the list of tasks.
        /// </summary>
        /// <param name="unitID">Filter on unit ID.</param>
        /// <param name="taskFilter">Filter on task identifier and state.</param>
        [OperationContract(Name = "GetUnitTasks")]
        [FaultContract(typeof(ServiceFault))]
        TaskListCompositeType GetTasks(int unitID, TaskFilter taskFilter);

        /// <summary>
        /// Gets the list of tasks.
        /// </summary>
        /// <param name="taskFilter">Filter on task identifier and state.</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        TaskListCompositeType GetTasks(TaskFilter taskFilter);

        /// <summary>
        /// Cancel a Tasks
        /// </summary>
        /// <param name="taskIds">Task IDs</param>
        /// <returns>Result</returns>
        [OperationContract(Name = "CancelTasks")]
        [FaultContract(typeof(ServiceFault))]
        UpdateTaskResultCompositeType CancelTask(Guid[] taskIds);
        
         /// <summary>
        /// Cancel a Task
        /// </summary>
        /// <param name="taskId">Task ID</param>
        /// <returns>Result</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        UpdateTaskResultCompositeType CancelTask(Guid taskId);
    }
}
