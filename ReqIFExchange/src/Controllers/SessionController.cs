/*
 * REST endpoints under api/v1/sessions for creating, listing and destroying import sessions. Post
 * registers a session with the session manager, initializes its client context from the request,
 * then loads every ReqIF file in the session's directory into the session cache. The session is
 * kept only if loading raised no errors and found at least one document; otherwise it is destroyed
 * before an error result is returned. Get and Delete pass straight through to the session manager,
 * and Delete reads the session ID from the request headers.
 */
using PELROBEXDotNetCore;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using ReqIFExchange.Controllers.Params;
using ReqIFExchange.Controllers.Results;
using System;
using Microsoft.Extensions.Logging;
using ReqIFExchange.Session;
using ReqIFExchange.Jobs;
using System.IO;
using System.Collections.Generic;
using ReqIFExchange.ReqIF;
using System.Linq;

namespace ReqIFExchange.Controllers
{
    [Route("api/v1/sessions")]
    [ApiController]
    public class SessionController : ControllerBase
    {
        public SessionController(ITTJobManager jobManager, ITTSessionManager sessionManager,
                                 ILoggerFactory loggerFactory, ITTReqIFServiceConfiguration serviceConfiguration)
        {
            this.jobManager = jobManager;
            this.sessionManager = sessionManager;
            _logger = loggerFactory.CreateLogger<SessionController>();
            this.serviceConfiguration = serviceConfiguration;
        }

        // POST api/v1/sessions
        [HttpPost]
        public ActionResult Post([FromBody] CTTSpawnSessionParams sessionParams)
        {
            ActionResult result = null;
            // Declared outside the try so the catch block can destroy a session created before the
            // failure; if CreateSession itself throws, null is what DestroySession receives.
            string newSessionID = null;
            try
            {
                // The session is registered before any validation, so every failing branch below
                // destroys it again.
                sessionManager.CreateSession(out var newSession, out newSessionID);
                newSession.ClientContext.InitializeContext(sessionParams, _logger);
                // The check reads ReqIFDirectoryPath after InitializeContext has filled the
                // context; a missing directory gives 400 with FILENOTFOUND, and only the server
                // message shows the full path.
                if (!System.IO.Directory.Exists(newSession.ClientContext.ReqIFDirectoryPath))
                {
                    result = new CTTServiceErrorResult($"Cannot start the ReqIF import process. {CTTServiceError.SeeLogsMsg}",
                                        $"Cannot start the ReqIF import process. Cannot find the ReqIF root directory at {newSession.ClientContext.ReqIFDirectoryPath}", StatusCodes.Status400BadRequest, CmdStatus.FILENOTFOUND);
                    sessionManager.DestroySession(newSessionID);
                }
                else
                {
                    // The loader writes parsed files into this session's cache, so later requests
                    // on the session can reach them.
                    var reqIFLoader = new CTTReqIFLoader( newSession.ClientContext.ReqIFDirectoryPath, newSession.SessionCache) { OriginalFilename = sessionParams.reqIFFileName };
                    // Load failures come back as a collection instead of being thrown, so every
                    // file's problem can be reported in one response.
                    var reqIfLoadExceptions = reqIFLoader.LoadAllReqIFFilesIntoCache();
                    if (reqIfLoadExceptions.Count > 0)
                    {
                        var thrownErrors = new List<CTTServiceError>(reqIfLoadExceptions.Count);
                        foreach (var exception in reqIfLoadExceptions)
                        {
                            // Each exception builds its own client and server message pair for
                            // this session, and the server text is logged together with the
                            // exception.
                            var thrownError = exception.GetResponseError(newSession);
                            thrownErrors.Add(thrownError);
                            _logger.LogError(exception, thrownError.serverError);
                        }
                        // All load errors go back in a single 400 response, and the partly loaded
                        // session is discarded.
                        result = new CTTServiceErrorResult(thrownErrors, StatusCodes.Status400BadRequest);
                        sessionManager.DestroySession(newSessionID);
                    }
                    else if (reqIFLoader.GetAllDocuments().Any())
                    {
                        result = new CTTSpawnSessionResult(newSessionID);
                    }
                    else
                    {
                        result = new CTTServiceErrorResult($"Cannot start the ReqIF import process. {CTTServiceError.SeeLogsMsg}",
                                            $"Cannot start the ReqIF import process. Cannot find a ReqIF document in {newSession.ClientContext.ReqIFDirectoryPath}", StatusCodes.Status400BadRequest, CmdStatus.FILENOTFOUND);
                        sessionManager.DestroySession(newSessionID);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.LogError( e, "Cannot start the ReqIF import process. An exception occurred when creating a new session.");
                // Any exception, including one from CreateSession or InitializeContext, ends here:
                // the session is destroyed and a generic 500 UNKNOWNERROR is returned, with the
                // exception detail only in the log.
                sessionManager.DestroySession(newSessionID);
                result = new CTTServiceErrorResult("Cannot start the ReqIF import process.",
                                        "Cannot start the ReqIF import process. An exception occurred when creating a new session.", StatusCodes.Status500InternalServerError,
                                        CmdStatus.UNKNOWNERROR);
            }

            return result;
        }

        [HttpGet]
        public IEnumerable<CTTReqIFSessionSummary> Get()
        {
            // Returns the manager's summaries directly; no session header is read.
            return sessionManager.GetSessionSummaries();
        }

        [HttpDelete]
        public ActionResult Delete()
        {
            // Ok is returned whenever DestroySession completes without throwing.
            sessionManager.DestroySession(CTTSessionUtils.GetSessionID(Request.Headers));
            return Ok();
        }

        private readonly ITTJobManager jobManager;

        private readonly ITTSessionManager sessionManager;

        private readonly ILogger _logger;

        private readonly ITTReqIFServiceConfiguration serviceConfiguration;
    }
}
