using System;
using SOLRINEX.Framework.Protocol.App.Interface.Messages.Unit.Tasks;

namespace MelnoLia.Common.Contracts {
    /// <summary>
    /// Links a command sent to a unit with the task created for it, so later results can be matched
    /// by TaskId.
    /// </summary>
    public class SetCommandTaskToken {
        /// <summary>
        /// Gets or sets the target device ID
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// Gets or sets the device command
        /// </summary>
        public UnitCommand Command { get; set; }

        /// <summary>
        /// Gets or sets the taskid
        /// </summary>
        public Guid TaskId { get; set; }
    }
}
