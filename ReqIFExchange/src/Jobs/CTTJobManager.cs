using Microsoft.Extensions.Logging;
using ReqIFExchange.Jobs.Results;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace ReqIFExchange.Jobs
{
    /// <summary>
    /// Simple implementation of a server job manager (memory based) to work with the server's controllers.
    /// </summary>
    public class CTTJobManager : ITTJobManager, IDisposable, ITTBackgroundMaintenance
    {
        /// <summary>
        /// Represents all of the necessary data for the manager to keep track of jobs and clean them up.
        /// </summary>
        protected class CTTJobEntry
        {
            /// <summary>
            /// 15000 ms is how long Dispose waits, in total, for all running jobs to finish after
            /// they have been cancelled.
            /// </summary>
            public static readonly int GracefulCompletionTimeout = 15000; // fifteen second

            public CTTJobEntry(CTTJobID id, ITTJob job, Task backgroundTask, CancellationTokenSource cancellationSource)
            {
                JobID = id;
                Job = job;
                this.BackgroundTask = backgroundTask;
                this.CancellationSource = cancellationSource;
                Result = null;

                JobTimer = new Stopwatch();
                JobTimer.Start();

                // Not started here; it starts only in JobFinished, so the completed-job expiry
                // counts from completion.
                JobFinishedTimer = new Stopwatch();
            }

            /// <summary>
            /// Gets the job identifier.
            /// </summary>
            public CTTJobID JobID { get; private set; }

            /// <summary>
            /// Gets or sets the running job object.
            /// </summary>
            public ITTJob Job { get; set; }

            /// <summary>
            /// Gets or sets the final finished result of the job (meaningful when finished).
            /// </summary>
            public ITTJobResult Result { get; set; }

            /// <summary>
            /// Gets or sets the task that is performing the background work for the job.
            /// </summary>
            public Task BackgroundTask { get; private set; }

            /// <summary>
            /// Gets or sets the handle to the cancellation token.
            /// </summary>
            public CancellationTokenSource CancellationSource { get; private set; }

            /// <summary>
            /// Gets a flag value that says that the job has finished.
            /// </summary>
            public bool IsFinished
            {
                // True for any finished task, whether it ran to completion, faulted or was
                // cancelled.
                get { return this.BackgroundTask.IsCompleted; }
            }

            /// <summary>
            /// Gets a timer that continues to run until the job is finished.
            /// </summary>
            public Stopwatch JobTimer { get; }

            /// <summary>
            /// Gets a timer that continues to run after the job is done.  This way we can keep the work for
            /// a while so that clients can get the work.
            /// </summary>
            public Stopwatch JobFinishedTimer { get; }

            /// <summary>
            /// Mark the job as being finished.
            /// </summary>
            public void JobFinished(ITTJobResult result)
            {
                this.Result = result;
                this.JobTimer.Stop();
                this.JobFinishedTimer.Start();
            }
        }

        public CTTJobManager(ILogger<CTTJobManager> serviceLog)
        {
            this.Jobs = new Dictionary<CTTJobID, CTTJobEntry>();
            // Default: running jobs are cancelled after one hour, and finished results are kept
            // for one hour.
            this.activeJobLimit = TimeSpan.FromHours(1);
            this.completedJobLimit = TimeSpan.FromHours(1);

            this.log = serviceLog;
        }

        /// <summary>
        /// Gets the number of currently active jobs being managed.
        /// </summary>
        public int JobCount
        {
            get {
                var result = 0;
                lock(this.Jobs)
                {
                    result = this.Jobs.Count;
                }
                
                return result;
            }
        }

        /// <summary>
        /// Gets or sets the active job limit to use when cleaning up running jobs. 
        /// </summary>
        public TimeSpan ActiveJobLimit
        { 
            get {
                var result = default(TimeSpan);
                lock(this.activeJobLimitLock)
                {
                    result = this.activeJobLimit;
                }

                return result;
            }

            set {
                lock(this.activeJobLimitLock)
                {
                    this.activeJobLimit = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the completed job limit time that will be allowed to pass before having no interest in a completed job.
        /// </summary>
        public TimeSpan CompletedJobLimit 
        {
            get {
                var result = default(TimeSpan);
                lock(this.completedJobLimitLock)
                {
                    result = this.completedJobLimit;
                }

                return result;
            }

            set {
                lock(this.completedJobLimitLock)
                {
                    this.completedJobLimit = value;
                }
            }
        }

        /// <summary>
        /// Gets the suggested period for which the factory should pause between calls to PerformMaintenance to conduct work.
        /// </summary>
        public TimeSpan MaintenanceInterval => TimeSpan.FromMinutes(1);

        /// <summary>
        /// Gets the underlying storage for the jobs that we are managing in this class.
        /// </summary>
        protected Dictionary<CTTJobID, CTTJobEntry> Jobs { get; }

        /// <summary>
        /// Add a new job to the job manager and start this job running with intial state.
        /// </summary>
        /// <returns>A job key that can be used to identify the job to query its status and eventual finished result.</returns>
        public CTTJobID AddJob(ITTJob job)
        {
            if (job == null)
            {
                throw new ArgumentNullException("job");
            }

            var result = default(CTTJobID);
            lock(this.Jobs)
            {
                // The entry is added under the same lock the background task takes when it
                // finishes. Even if the job finishes at once, its completion waits until the entry
                // exists, so the result is not lost.
                result = CTTJobID.CreateUniqueKey();
                var cancelSource = new CancellationTokenSource();
                // The token must be assigned before the task starts so the job observes
                // cancellation from its first step.
                job.CancellationToken = cancelSource.Token;
                Task backgroundTask = StartJobBackgroundTask(result, job);
                
                // Task.Run is not supposed to fail.
                // https://docs.microsoft.com/en-us/dotnet/api/system.threading.tasks.task.run?view=netframework-4.8
                this.Jobs[result] = new CTTJobEntry(result, job, backgroundTask, cancelSource);
            }

            return result;
        }

        /// <summary>
        /// Get the current status for a job that is being managed / or was managed by this server job manager instance.
        /// </summary>
        /// <returns>Null if the job is not in the manager, otherwise the manager's current status for the job.</returns>
        public CTTJobStatus GetJobStatus(CTTJobID id)
        {
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }

            CTTJobStatus result = null;
            lock(this.Jobs)
            {
                CTTJobEntry entry = null;
                if (this.Jobs.TryGetValue(id, out entry))
                {
                    // The job's own status is returned, so a finished job reads Finished even
                    // after its entry is consumed.
                    result = entry.Job.GetStatus();
                }
            }

            return result;
        }

        /// <summary>
        /// Cancel a job in the manager.
        /// </summary>
        public void CancelJob(CTTJobID id)
        {
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }

            CancellationTokenSource canceller = null;
            lock(this.Jobs)
            {
                CTTJobEntry entry = null;
                if (this.Jobs.TryGetValue(id, out entry))
                {
                    canceller = entry.CancellationSource;
                }
            }

            // Cancel is called outside the lock because registered callbacks run synchronously and
            // may take time.
            if (canceller != null)
            {
                canceller.Cancel();
            }
        }

        /// <summary>
        /// Gets the result of the job if any is available.
        /// </summary>
        /// <param name="id">Gets the complete job identifier / or the prefix unique identifier.</param>
        /// <returns>The final result of the job if no exception has been encountered and the job is finished.  Otherwise, null.</returns>
        // retrieving the result of a job will end the life cycle for the job, remove it from the job storage
        public ITTJobResult ConsumeJobResult(CTTJobID id)
        {
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }

            ITTJobResult result = null;
            CTTJobManager.CTTJobEntry entry = null;
            try
            {
                lock(this.Jobs)
                {
                    if (this.Jobs.TryGetValue(id, out entry))
                    {
                        // An unfinished job stays stored and null is returned, so a caller can
                        // poll again later; a finished job can be consumed only once.
                        if (entry.IsFinished)
                        {
                            // retrieving the result of a job will end the life cycle for the job
                            // remove it from the job storage
                            this.Jobs.Remove(id);
                            result = entry.Result;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.LogError(ex, "Cannot retrieve a job for job ID '{0}'.", id);
            }

            return result;
        }

        public void DestroyJob(CTTJobID jobID)
        {
            // Cancelling alone leaves the entry in place; consuming it right away removes it only
            // if the task has already completed, otherwise maintenance removes it later.
            CancelJob(jobID);
            ConsumeJobResult(jobID);
        }

        /// <summary>
        /// Perform maintenance that is intended to help keep threads under control and the whole thing running smootly.
        /// </summary>
        public void PerformMaintenanceWork()
        {
            lock(this.Jobs)
            {
                // Identify the jobs that need to be purged from the jobs dictionary.
                // 
                // We cannot modify the dictionary entry while iterating over it.  It just won't work.
                // So have to do identify the entries and delete them afterword.
                List<KeyValuePair<CTTJobID, CTTJobEntry>> purgeList = new List<KeyValuePair<CTTJobID, CTTJobEntry>>();

                foreach(var kvp in this.Jobs)
                {
                    var entry = kvp.Value;
                    if (entry.IsFinished)
                    {
                        // Example: with a one-hour limit, a result finished for 61 minutes is
                        // purged; one finished for 59 minutes is kept.
                        if (entry.JobFinishedTimer.ElapsedMilliseconds > this.CompletedJobLimit.TotalMilliseconds)
                        {
                            // already covered a canceled / time-out case since this timer starts on time-out, too.
                            purgeList.Add(kvp);
                            log.LogWarning("Removing completed {JobName} job after {Timer}", entry.Job.LogName, entry.JobFinishedTimer);
                            continue;
                        }
                    }

                    // Implement a time-out / hard-stop (cancellation) for jobs that are running too long.
                    // Be diligent about giving jobs some time to respond to the cancellation request.
                    if (!entry.IsFinished && entry.JobTimer.ElapsedMilliseconds > this.ActiveJobLimit.TotalMilliseconds)
                    {
                        entry.CancellationSource?.Cancel();
                        log.LogWarning("Timing out {JobName} job that has been running for {JobTimer}", entry.Job.LogName, entry.JobTimer);

                    }
                }


                // Purge the identified job entries.
                foreach(var entry in purgeList)
                {
                    var jobName = entry.Value.Job.LogName;
                    try
                    {
                        // Removal happens after the loop, because changing a Dictionary during
                        // enumeration throws.
                        this.Jobs.Remove(entry.Key);
                    }
                    catch (Exception ex)
                    {
                        log.LogError(ex, "Failed to purge {jobName} job.", jobName);
                    }
                }
            }
        }

        /// <summary>
        /// Clean up the resources held and used by the job manager.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Clean up the resources held and used by the job manager.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.isDisposed == false)
            {
                if (disposing)
                {
                    // 1) Signal cancellation to the working tasks.
                    // 2) Wait on the working tasks to finish up / wait for a decent amount of time for them to do so.
                    // 3) Gracefully clean-up managed resources.
                    // 4) Uncaught exceptions during a call to Dispose() will halt the process, the idea is to be careful during the cleanup phase 3.

                    var tasks = new List<Task>();
                    lock(this.Jobs)
                    {
                        // Best effort to cancel the tasks that are still out there I suppose.
                        foreach(var entry in this.Jobs.Values)
                        {
                            // Cancel is called under the lock, so any callbacks registered on the
                            // token run while the lock is held.
                            entry.CancellationSource.Cancel();
                            tasks.Add(entry.BackgroundTask);
                        }

                        // Purely for the sake of code readability to introduce a single entering-brace for the following try-catch blocks.
                    }

                    // Wait for the tasks to finish up -- this is always a best-effort affair.  Things might not complete.
                    // This is a synchronous operation.
                    try
                    {
                        // This waits outside the lock, since finishing tasks take the same lock to
                        // record their result; waiting inside it would deadlock.
                        Task.WaitAll(tasks.ToArray(), CTTJobManager.CTTJobEntry.GracefulCompletionTimeout);
                    }
                    catch(AggregateException ex)
                    {
                        // Expected from the manager's perspective.
                        ex.Handle((innerException) =>
                        {
                            // Cancellation is the expected outcome here; only other faults are
                            // logged, and every exception is marked handled so none escapes
                            // Dispose.
                            if ((innerException is OperationCanceledException) == false)
                            {
                                log.LogError(innerException, "Unhandled exception when disposing job manager.");
                            }
                        
                            return true;
                        });
                    }
                    catch(Exception ex)
                    {
                        log.LogError(ex, "Unhandled exception when disposing job manager.");
                    }

                    lock(this.Jobs)
                    {
                        this.Jobs.Clear();
                    }
                }

                // Set even when disposing is false, so later calls do nothing.
                this.isDisposed = true;
            }
        }

        /// <summary>
        /// Create an anonymous task that can execute the job in a non-blocking way for the caller.
        /// </summary>
        private Task StartJobBackgroundTask(CTTJobID id, ITTJob job)
        {
            return Task.Run(async () => 
            {
                ITTJobResult result = null;
                try
                {
                    result = await job.RunAsync();
                }
                catch(Exception ex)
                {
                    log.LogError(ex, "Encountered an unexpected exception while processing {job.LogName}.", job.LogName);
                    // Exceptions from the job become an error result, so the task itself never
                    // faults and IsFinished always comes with a result.
                    result = new CTTErrorJobResult($"Encountered an unexpected exception while processing {job.LogName}.", ex, PELROBEXDotNetCore.CmdStatus.ALMSVC);
                }

                // Need to wrap up the job state before the job add result
                job.UpdateStatusToFinished();
                lock(this.Jobs)
                {
                    CTTJobEntry jobEntry;
                    // The entry may already be gone after DestroyJob or Dispose; in that case the
                    // result is dropped.
                    if (this.Jobs.TryGetValue(id, out jobEntry))
                    {
                        jobEntry.JobFinished(result);
                    }
                }
            });
        }

        private readonly ILogger<CTTJobManager> log;
        private readonly object activeJobLimitLock = new object();
        private readonly object completedJobLimitLock = new object();

        private TimeSpan activeJobLimit;
        private TimeSpan completedJobLimit;
        
        private bool isDisposed;
    }
}
