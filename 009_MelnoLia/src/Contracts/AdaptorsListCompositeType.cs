using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelnoLia.Contracts
{
    /// <summary>
    /// The adaptors defined in the system, by id and name.
    /// </summary>
    [DataContract]
    public class AdaptorsListCompositeType
    {
        [DataMember]
        public Dictionary<int, string> Adaptors { get; set; }

        [DataMember]
        public Guid RequestId { get; set; }

        public AdaptorsListCompositeType(Guid requestId, Dictionary<int, string> adaptors)
        {
            RequestId = requestId;
            Adaptors = adaptors;
        }
    }
}
