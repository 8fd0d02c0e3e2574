/*
 * Per-client session state: a client context, a session cache, the set of job IDs it started, and
 * a last-activity time. Registering or deregistering a job also refreshes the activity time. The
 * job set and the timestamp each have their own lock, and no method holds both at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReqIFExchange.Jobs;
using ReqIFExchange.RPC;

namespace ReqIFExchange.Session
{
    public class CTTReqIFSession
    {
        public CTTReqIFSession(string? sessionID)
        {
            SessionID = sessionID;
        }

        public CTTClientContext ClientContext { get; } = new();

        public ITTReqIFSessionCache SessionCache { get; protected set; } = new CTTReqIFSessionCache();

        private readonly HashSet<CTTJobID> activeJobs = new();

        private readonly object lastActiveLock = new();
        private DateTimeOffset lastActive = DateTimeOffset.UtcNow;

        public string? SessionID { get; }

        public DateTimeOffset LastActive {
            get
            {
                // The UtcNow value is only a placeholder; it is always overwritten under the lock.
                var result = DateTimeOffset.UtcNow;
                lock (lastActiveLock) {
                    result = lastActive;
                }
                return result;
            }
        }

        public void UpdateLastActive()
        {
            lock (lastActiveLock) {
                lastActive = DateTimeOffset.UtcNow;
            };
        }

        public void RegisterJob(CTTJobID spawnedJob)
        {
            lock (activeJobs)
            {
                // The set is a HashSet, so registering the same ID twice stores it once.
                activeJobs.Add(spawnedJob);
            }
            // Called after the job lock is released, so the two locks never nest.
            UpdateLastActive();
        }

        public IEnumerable<CTTJobID> GetActiveJobsIDs()
        {
            IEnumerable<CTTJobID>? result = null;
            lock (activeJobs)
            {
                // Builds a list of clones while holding the lock, so callers can enumerate it
                // while jobs are added or removed.
                result = activeJobs.Select(t => t.Clone() as CTTJobID).ToList();
            }
            return result;
        }

        public int GetActiveJobCount()
        {
            int result = 0;
            lock (activeJobs) {
                result = activeJobs.Count;
            }
            return result;
        }

        public void DeregisterJob(CTTJobID jobID)
        {
            lock (activeJobs)
            {
                // Removing an ID that is not in the set does nothing, but the activity time is
                // still refreshed below.
                activeJobs.Remove(jobID);
            }
            UpdateLastActive();
        }
    }
}
