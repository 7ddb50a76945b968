/*
 * A WCF data contract that reports a task's progress. It carries the request ID, current status,
 * time of the last status change and a decimal percentage done.
 */
using System.Runtime.Serialization;
using SOLRINEX.Framework.Protocol.App.Interface.Messages.Unit.Tasks;

namespace MelnoLia.Contracts
{

    [DataContract]
    public class TaskStatusCompositeType
    {
        /// <summary>
        /// Copies each argument into its matching property unchanged. The percentage is not
        /// range-checked here.
        /// </summary>
        public TaskStatusCompositeType(System.Guid requestId, TaskStatus status, System.DateTime statusChangeTime, decimal precetageDone)
        {
            RequestId = requestId;
            Status = status;
            StatusChangeTime = statusChangeTime;
            PrecetageDone = precetageDone;
        }

        /// <summary>
        /// Task status
        /// </summary>
        [DataMember]
        public TaskStatus Status { get; set; }

        /// <summary>
        /// Time of the last status change
        /// </summary>
        [DataMember]
        public System.DateTime StatusChangeTime { get; set; }

        /// <summary>
        /// Percentage done
        /// </summary>
        [DataMember]
        public decimal PrecetageDone { get; set; }

        /// <summary>
        /// Request ID
        /// </summary>
        [DataMember]
        public System.Guid RequestId { get; set; }
    }
}
