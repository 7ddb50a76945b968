using System;
using MelnoLia.Common.Entities;

namespace MelnoLia.Common.Contracts {
    /// <summary>
    /// Represents the TokenId of a GetParameter task 
    /// </summary>
    public class GetParameterTaskToken {
        /// <summary>
        /// Gets or sets The requested parameter
        /// </summary>
        public DeviceParameter Parameter { get; set; }

        /// <summary>
        /// Gets or sets the TaskId of this request
        /// </summary>
        public Guid TaskID { get; set; }

        /// <summary>
        /// CTOR
        /// </summary>
        public GetParameterTaskToken(DeviceParameter parameter, Guid taskID) {
            // Stored as given; neither argument is checked here.
            this.Parameter = parameter;
            this.TaskID = taskID;
        }
    }
}
