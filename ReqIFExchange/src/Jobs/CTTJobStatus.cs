using System;

namespace ReqIFExchange.Jobs
{
    /// <summary>
    /// Represents information about the current state of a server job.
    /// </summary>
    public class CTTJobStatus : ICloneable
    {
        /// <summary>
        /// Describes where the job is in its life cycle / execution.
        /// </summary>
        public enum RunStatus
        {
            /// <summary>
            /// Status moves from NotStarted, to Running while progress is reported, to Finished
            /// once the job's task completes.
            /// </summary>
            NotStarted,
            Running,
            Finished
        }
        /// <summary>
        /// Construct a status report for a job.
        /// </summary>
        public CTTJobStatus() : this(string.Empty, RunStatus.NotStarted)
        {
        }

        /// <summary>
        /// Construct a status report for a job.
        /// </summary>
        /// <param name="message">An arbitrary message to advertise information about the job's state.</param>
        /// <param name="state">The current state of the Job's run status.</param>
        public CTTJobStatus(string message, RunStatus state) : this(message, 0, 0, state)
        {
        }

        /// <summary>
        /// Construct a status report for a job.
        /// </summary>
        /// <param name="message">An arbitrary message to advertise information about the job's state.</param>
        /// <param name="itemsProcessed">An arbitrary item count that is processed so far.</param>
        /// <param name="totalItems">An arbitrary expected amount of total-items.</param>
        /// <param name="state">The current state of the Job's run status.</param>
        public CTTJobStatus(string message, uint itemsProcessed, uint totalItems, RunStatus state)
        {
            Message = message;
            ItemsProcessed = itemsProcessed;
            TotalItems = totalItems;
            State = state;
        }

        /// <summary>
        /// Gets a message that represents human readable information about the jobs current state.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets an arbitrary value that represents the amount of items that have been processed by a job so far.
        /// </summary>
        public uint ItemsProcessed { get; set; }

        /// <summary>
        /// Gets an arbitrary value that represents the total amount of items that a job has to contend with.
        /// </summary>
        public uint TotalItems { get; set; }

        /// <summary>
        /// Gets the current state that describes where the job is in its execution / life-cycle.
        /// </summary>
        public RunStatus State { get; set; }

        /// <summary>
        /// Clone the job status object / members.
        /// </summary>
        public object Clone()
        {
            // Shallow copy is all that is needed at the moment, but deep-copy logic can be added later.
            return this.MemberwiseClone();
        }
    }
}
