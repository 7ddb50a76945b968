/*
 * Collects the parameter values for one request into a data contract. It can also keep a task ID
 * for each added value in a parallel array that grows by one slot per call.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using System;

namespace MelnoLia.Contracts
{
    [DataContract]
    public class UnitParameterValuesCompositeType
    {
        #region Fields

        private List<MelnoLia.Common.Contracts.Parameter> values;
        private Guid?[] taskId;
        private Guid requestId;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// Without a request ID, RequestId stays the default Guid. TaskId stays null in both
        /// constructors until the two-argument Add runs.
        /// </summary>
        public UnitParameterValuesCompositeType()
        {
            values = new List<MelnoLia.Common.Contracts.Parameter>();
        }
        public UnitParameterValuesCompositeType(System.Guid requestID)
        {
            values = new List<MelnoLia.Common.Contracts.Parameter>();
            requestId = requestID;
        }

        #endregion Constructor

        #region Other Methods

        /// <summary>
        /// Adds no TaskId slot, so mixing this with the other overload makes Values longer than
        /// TaskId and their positions stop lining up.
        /// </summary>
        public void Add(MelnoLia.Common.Contracts.Parameter item)
        {
            values.Add(item);
        }
        public void Add(MelnoLia.Common.Contracts.Parameter item,Guid? taskID)
        {
            values.Add(item);
            // Array.Resize creates the array when it is null: the first call gives length 1 and
            // the second copies into length 2. The new ID always goes in the last slot, so
            // TaskId[i] pairs with Values[i] when every Add used this overload.
            Array.Resize(ref taskId, taskId == null ? 1 : taskId.Length + 1);
            taskId[taskId.Length - 1] = taskID;
        }
        #endregion Other Methods

        #region Properties

        /// <summary>
        /// List of unit parameter values.
        /// </summary>
        [DataMember]
        public List<MelnoLia.Common.Contracts.Parameter> Values
        {
            get { return values; }
            set { values = value; }
        }

        [DataMember]
        public System.Guid RequestId
        {
            get { return requestId; }
            set { requestId = value; }
        }
        [DataMember]
        public Guid?[] TaskId
        {
            get { return taskId; }
            set { taskId = value; }
        }
        #endregion Properties
    }
}
