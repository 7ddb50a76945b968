/*
 * WCF data contract describing one unit's task: the unit id, the task Guid and an error message,
 * all filled in together by the constructor.
 */
using System;
using System.Runtime.Serialization;

namespace MelnoLia.Contracts.ContractTypes
{
    [DataContract] 
    public class UplinkTask
    {
        [DataMember]
        public int UnitId { get; set; }

        [DataMember]
        public Guid TaskId { get; set;}

        [DataMember]
        public string ErrorMessage { get; set;}

        public UplinkTask(int unitId, Guid taskId, string errorMessage)
        {
            UnitId = unitId;
            TaskId = taskId;
            ErrorMessage = errorMessage;
        }
    }
}
