using System;
using SOLRINEX.Framework.Protocol.App.Interface.Messages.Unit.Tasks;

namespace MelnoLia.Common.Contracts {
    /// <summary>
    /// represents the DQ fields we allow changing
    /// </summary>
    public class UpdateTask {
        /// <summary>
        /// cannot be null, needed in order to know which to change
        /// </summary>
        public System.Guid TaskId { get; set; }

        /// <summary>
        /// Each null property means leave that field unchanged; only non-null values are meant to
        /// be written.
        /// </summary>
        public TaskStatus? Status { get; set; }

        public short? TotalPackets { get; set; }

        public short? PacketsCompleted { get; set; }

        public int? RetryCounter { get; set; }

        public bool? RetryDelayed { get; set; }

        public short? TimeoutSec { get; set; }

        public int? TxCount { get; set; }

        public DateTime? LatestTxTime { get; set; }

        public DateTime? FirstTxTime { get; set; }

        public DateTime? NextTxTime { get; set; }

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="taskId">Cannot be null, needed in order to know which to change</param>
        /// <param name="status">represents the last status of the task</param>
        /// <param name="totalPackets">total count of packets</param>
        /// <param name="packetsCompleted">total count of packets that were completed</param>
        /// <param name="retryCounter">how many retries until now</param>
        /// <param name="retryDelayed">is a delay required before the next sending retry</param>
        /// <param name="timeoutSec">how much time to wait until the response has arrived and the task it considered timed out</param>
        /// <param name="txCount">how many times we tried sending the task until now</param>
        /// <param name="latestTxTime">the date and time of the latest try</param>
        /// <param name="firstTxTime">the date and time of the first try</param>
        /// <param name="nextTxTime">the date and time to try the next time</param>
        public UpdateTask(Guid taskId, TaskStatus? status = null,
                                    short? totalPackets = null,
                                    short? packetsCompleted = null,
                                    int? retryCounter = null,
                                    bool? retryDelayed = null,
                                    short? timeoutSec = null,
                                    int? txCount = null,
                                    DateTime? latestTxTime = null,
                                    DateTime? firstTxTime = null,
                                    DateTime? nextTxTime = null) {
            // A Guid is a value type, so its string form is never null or empty and this check
            // never throws; Guid.Empty passes through.
            if (string.IsNullOrEmpty(taskId.ToString())) {
                throw new ArgumentNullException("Task id cannot be null nor empty");
            }
            // Every optional argument is copied as given, nulls included, so omitted arguments
            // stay null.
            this.TaskId = taskId;
            this.Status = status;
            this.TotalPackets = totalPackets;
            this.PacketsCompleted = packetsCompleted;
            this.RetryCounter = retryCounter;
            this.RetryDelayed = retryDelayed;
            this.TimeoutSec = timeoutSec;
            this.TxCount = txCount;
            this.LatestTxTime = latestTxTime;
            this.FirstTxTime = firstTxTime;
            this.NextTxTime = nextTxTime;
        }
    }
}
