/*
 * Data contract that sends back an array of tasks with the request Guid, both set by the
 * constructor; the array reference is stored as given, without a copy or null check.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelnoLia.Common.Entities;


namespace MelnoLia.Contracts
{
    [DataContract]
    public class TaskListCompositeType
    {
        /// <summary>
        /// List of Tasks.
        /// </summary>
        [DataMember]
        public Task[] Tasks { get; set; }

        [DataMember]
        public Guid RequestId { get; set; }

        public TaskListCompositeType(Guid requestId, 
                                     Task[] tasks)
        {
            Tasks = tasks;
            RequestId = requestId;
        }
    }
}
