using System;
using System.Runtime.Serialization;

namespace MelnoLia.Common.Contracts {
    /// <summary>
    /// Pairs a unit with the uplink task created for it, or with the error that kept it from
    /// getting one (then TaskID is empty).
    /// </summary>
    [DataContract]
    public class TaskToken {
        public TaskToken(int unitId, Guid taskId) {
            UnitID = unitId;
            TaskID = taskId;
        }

        public TaskToken(int unitId, string error) {
            UnitID = unitId;
            Error = error;
        }

        [DataMember]
        public int UnitID { get; private set; }

        [DataMember]
        public Guid TaskID { get; private set; }

        [DataMember]
        public string Error { get; private set; }
    }
}
