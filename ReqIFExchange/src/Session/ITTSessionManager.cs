namespace ReqIFExchange.Session;

using ReqIFExchange.Jobs;
using ReqIFExchange.ReqIF;
using System.Collections.Generic;

/// <summary>
/// Identify the SessionManager that provides the fundamental way for the controller to 
/// interact with session-specific data (such as user mapping help).
/// </summary>
public interface ITTSessionManager
{
    /// <summary>
    /// Create a new session.
    /// </summary>
    /// <param name="session">The new session.</param>
    /// <param name="sessionID">The new session ID.</param>
    void CreateSession(out CTTReqIFSession session, out string sessionID);
		
    /// <summary>
    /// Get the specified session.
    /// </summary>
    /// <param name="sessionID">The session ID.</param>
    /// <returns>The session.</returns>
    CTTReqIFSession? GetSession(string sessionID);

    /// <summary>
    /// Get summaries of all of the sessions.
    /// </summary>
    /// <returns>The session summaries.</returns>
    IEnumerable<CTTReqIFSessionSummary> GetSessionSummaries();
		
    /// <summary>
    /// Destroy the specified session, including canceling any associated jobs.
    /// </summary>
    /// <param name="sessionID">The session ID.</param>
    void DestroySession(string sessionID);

    /// <summary>
    /// Register a job with a session (for canceling jobs associated with a destroyed session).
    /// </summary>
    /// <param name="sessionID">The session ID to register the new job with.</param>
    /// <param name="jobID">The job ID to add to this session.</param>				
    void RegisterSessionJob(string sessionID, CTTJobID jobID);

    /// <summary>
    /// Unregister a job from the associated session (so it won't be canceled).
    /// </summary>
    /// <param name="sessionID">The session ID to register the new job with.</param>
    /// <param name="jobID">The job ID to remove from the session.</param>				
    void DeregisterSessionJob(string sessionID, CTTJobID jobID);

} // interface ITTSessionManager
