using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelnoLia.Common.Entities;

namespace MelnoLia.Contracts
{
    /// <summary>
    /// The outcome of a task status update: per task, whether it exists, its old status and
    /// whether it changed.
    /// </summary>
    [DataContract]
    public class UpdateTaskResultCompositeType
    {
        [DataMember]
        public List<UpdateTaskResult> UpdatedTasks { get; set; }

        [DataMember]
        public Guid RequestId { get; set; }

        public UpdateTaskResultCompositeType(Guid requestId, List<UpdateTaskResult> updatedTasks)
        {
            RequestId = requestId;
            UpdatedTasks = updatedTasks;
        }
    }
}
