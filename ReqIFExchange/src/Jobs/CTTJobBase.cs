using ReqIFExchange.Jobs.Results;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ReqIFExchange.Jobs
{
    /// <summary>
    /// Simple base-class implementation of a server job that helps to make working with various
    /// servicer instances / clients a bit easier.
    /// </summary>
    public abstract class CTTJobBase : ITTJob, IDisposable
    {
        /// <summary>
        /// Separate locks let the status, token and name be read and written independently without
        /// blocking each other.
        /// </summary>
        private readonly object currentStatusLock = new object();
        private readonly object cancellationTokenLock = new object();
        private readonly object logNameLock = new object();

        private CTTJobStatus currentStatus = new CTTJobStatus(string.Empty, CTTJobStatus.RunStatus.NotStarted);

        private string logName = string.Empty;

        /// <summary>
        /// Construct a job.
        /// </summary>
        public CTTJobBase(string jobName)
        {
            LogName = jobName;
        }

        /// <summary>
        /// Obtain a cancellation token that is used to observe a signal to cancel the job.
        /// </summary>
        public CancellationToken CancellationToken
        {
            // CancellationToken is a struct, so the lock keeps the copy consistent with a
            // concurrent set.
            get
            {
                var result = default(CancellationToken);
                lock(cancellationTokenLock)
                {
                    result = cancellationToken;
                }
                return result;
            }

            set
            {
                lock(cancellationTokenLock)
                {
                    cancellationToken = value;
                }
            }
        }

        /// <summary>
        /// Gets a tag designation for the job.
        /// </summary>
        public string LogName
        {
            get 
            {
                string result = null;
                lock(logNameLock)
                {
                    result = logName;
                }
                return result;
            }

            private set
            {
                lock(logNameLock)
                {
                    logName = value;
                }
            }
        }

        private CancellationToken cancellationToken;

        /// <summary>
        /// Get the current status of the server job. The focus here is getting the current status in a thread-safe manner.
        /// </summary>
        public CTTJobStatus GetStatus()
        {
            CTTJobStatus result = null;
            lock(this.currentStatusLock)
            {
                // A clone is returned so callers never share the object the job keeps mutating; it
                // is a shallow copy, which is enough here because the members are value types or
                // strings.
                result = (CTTJobStatus)this.currentStatus.Clone();
            }
            return result;
        }

        public abstract Task<ITTJobResult> RunAsync();

        /// <summary>
        /// Transition a job to a finished state.
        /// </summary>
        /// <remark>
        /// The job itself should update this meta-state to let callers / client know that the job is finished.
        /// </remark>
        public void UpdateStatusToFinished()
        {
            lock(currentStatusLock)
            {
                // This mutates the current status object in place; the status objects handed out
                // by GetStatus are clones, so they do not see the change.
                currentStatus.State = CTTJobStatus.RunStatus.Finished;
            }
        }

        /// <summary>
        /// Dispose of implementation resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Called by derived class to thread-safely update the "current" job status.
        /// </summary>
        /// <param name="newStatus">Gets the specification of the new status to associate with the job.  Note that this object will be null'ed after being assigned to the current status field.</param>
        protected void UpdateStatus(ref CTTJobStatus newStatus)
        {
            lock(this.currentStatusLock)
            {
                currentStatus = newStatus;
                // The caller's reference is cleared so it cannot keep changing the object now held
                // as the current status.
                newStatus = null;
            }
        }

        /// <summary>
        /// Intentionally empty; it exists as the override point for derived jobs.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
