/*
 * Keeps sessions in a concurrent dictionary keyed by a prefixed GUID. Lookups through GetSession
 * refresh the session's activity time. Job registration goes through that lookup, so unknown
 * session IDs are silently ignored. Destroying a session removes it and then asks the job manager
 * to destroy each job it still lists.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using PELROBEXNetworkDotNet;
using BelveNor;
using ReqIFExchange.Jobs;

namespace ReqIFExchange.Session
{
    public class CTTSessionManager : ITTSessionManager
    {
        public CTTSessionManager(ITTJobManager jobManager) {
            this.jobManager = jobManager;
        }

        public void CreateSession(out CTTReqIFSession session, out string sessionID)
        {
            sessionID = Guid.NewGuid().ToString();
            session = new CTTReqIFSession(sessionID);
            // With a fresh GUID the key is new, so GetOrAdd returns the session just built.
            session = sessionCache.GetOrAdd(GetKey(sessionID), session);
        }

        public CTTReqIFSession? GetSession(string sessionID)
        {
            sessionCache.TryGetValue(GetKey(sessionID), out CTTReqIFSession? result);
            result?.UpdateLastActive();
            return result;
        }

        /// <summary>
        /// ConcurrentDictionary.Values is a snapshot, so sessions created or removed meanwhile do
        /// not disturb the enumeration.
        /// </summary>
        public IEnumerable<CTTReqIFSessionSummary> GetSessionSummaries() => sessionCache.Values.Select(x => new CTTReqIFSessionSummary(x));

        public void DestroySession(string sessionID)
        {
            // Only the caller whose TryRemove succeeds destroys the jobs, so concurrent destroy
            // calls do not repeat the cleanup.
            if (sessionCache.TryRemove(GetKey(sessionID), out CTTReqIFSession? session))
            {
                foreach (var jobID in session?.GetActiveJobsIDs() ?? new List<CTTJobID>()) {
                    jobManager.DestroyJob(jobID);
                };
            }
        }

        public void RegisterSessionJob(string sessionID, CTTJobID jobID)
        {
            GetSession(sessionID)?.RegisterJob(jobID);
        }

        public void DeregisterSessionJob(string sessionID, CTTJobID jobID)
        {
            GetSession(sessionID)?.DeregisterJob(jobID);
        }

        /// <summary>
        /// For example, ID "abc" becomes "Session_Manager_abc".
        /// </summary>
        private static string GetKey(string sessionID) => $"{CachePrefix}_{sessionID}";

        private readonly ConcurrentDictionary<string, CTTReqIFSession> sessionCache = new();

        private readonly ITTJobManager jobManager;

        private const string CachePrefix = "Session_Manager";

    }
}
