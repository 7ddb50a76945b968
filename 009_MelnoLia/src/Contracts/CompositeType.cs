using System;
using System.Runtime.Serialization;

namespace MelnoLia.Contracts
{
    [DataContract]
    public class CompositeType
    {
	
        /// <summary>
        /// Returned by the service to convey what happened from the last
        /// operation.
        /// </summary>
        [DataMember]
        public string ReturnValue { get; set; }

        

        /// <summary>
        /// Zero to many task Guids returned from the service.
        /// </summary>
        [DataMember]
        public Guid?[] TaskId { get; set; }

        /// <summary>
        /// The RequestId is returned to the caller so that the test harness will
        /// be able to watch/detect logging messages in the Listener that apply to
        /// the specific request.
        /// </summary>
        [DataMember]
        public Guid RequestId { get; set; }

        public CompositeType(string returnValue, 
                             Guid?[] taskId,
                             Guid requestIdId)
        {
            ReturnValue = returnValue;
            TaskId = taskId;
            RequestId = requestIdId;
        }

        public CompositeType(Guid?[] taskId,
                             Guid requestIdId)
        {
            ReturnValue = "";
            TaskId = taskId;
            RequestId = requestIdId;
        }

        public CompositeType(string returnValue,                              
                             Guid requestIdId)
        {
            ReturnValue = returnValue;
            // An empty array, so callers can enumerate TaskId without a null check.
            TaskId = new Guid?[0];
            RequestId = requestIdId;
        }

        /// <summary>
        /// Unlike the string-and-Guid constructor, this leaves TaskId null rather than an empty
        /// array, so callers must handle both.
        /// </summary>
        public CompositeType(Guid requestIdId) : this(string.Empty, null, requestIdId) {}

        /// <summary>
        /// Needed for code that builds instances and sets properties itself; all members keep their
        /// defaults.
        /// </summary>
        public CompositeType() {}
    }
}
