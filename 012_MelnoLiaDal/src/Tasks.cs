/*
 * Static wrappers over the task stored procedures. Each call builds a fresh UnitTasksDataContext
 * from the CoreDB connection string and runs one procedure with the caller's certificate name and
 * request ID. It reads the results into a list or array before disposing the context, so callers
 * never hold a closed context.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.Contracts;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Data;
using MelnoLia.Common.Entities;
using MelnoLia.Dal.Exceptions;

namespace MelnoLia.Dal
{
    public static class Tasks
    {
        /// <summary>
        /// Callers own the returned context and must dispose it; the contract states it is never
        /// null.
        /// </summary>
        private static UnitTasksDataContext CreateDataContext()
        {
            Contract.Ensures(Contract.Result<UnitTasksDataContext>() != null, "UnitTasksDataContext is null");
            UnitTasksDataContext context = new UnitTasksDataContext(DatabaseFactory.CreateDatabase("CoreDB").ConnectionString);
            return context;
        }

        public static List<spDMLGetTaskStatusResult> GetTaskStatus(Guid taskID, string certificateName, Guid requestId)
        {
            UnitTasksDataContext context = CreateDataContext();
            try
            {
                var result = context.spDMLGetTaskStatus(taskID, certificateName, requestId).ToList();
                // An empty status result is treated as an unknown task and raised as
                // ArgumentException on taskID, not returned as an empty list.
                if (result.Count == 0)
                    throw new ArgumentException(String.Format("Task id {0} does not exist", taskID), "taskID");
                return result;
            }
            finally
            {
                // Disposal runs on both the throw path and the normal return.
                if (context != null)
                    context.Dispose();
            }
        }

        public static MelnoLia.Common.Entities.Task[] GetUnitTasks(string CertificateName, Guid requestId, int unitId, TaskFilter taskStatus)
        {
            using (UnitTasksDataContext context = CreateDataContext())
            {
                // TaskFilter is cast to a nullable byte for the procedure; ToArray reads the rows
                // before the using block disposes the context.
                return context.spDMLGetTasks(unitId, (Byte?)taskStatus, CertificateName, requestId).ToArray();
            }
        }

        public static List<UpdateTaskResult> UpdateTask(string certificateName, Guid requestId, DataTable tasks)
        {
            using (UnitTasksDataContext context = CreateDataContext())
            {
                // The whole tasks DataTable goes to the procedure in one call; ToList reads its
                // results before disposal.
                return context.spDMLUpdateTask(tasks, certificateName, requestId).ToList();
            }
        }
    }
}
