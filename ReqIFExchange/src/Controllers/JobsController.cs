/*
 * Exposes polling, result retrieval and cancellation for background jobs identified by a GUID.
 * Each action wraps the GUID in a CTTJobID and asks the job manager. Reading a finished job's
 * result and cancelling both deregister the job from the session named in the request headers,
 * matching the registration done when jobs are started. Unknown IDs produce 404 errors whose
 * server-side text names the session's user.
 */
using System;
using Microsoft.Extensions.Logging;
using ReqIFExchange.Controllers.Results;
using ReqIFExchange.Jobs;
using ReqIFExchange.Jobs.Results;
using ReqIFExchange.Properties;
using ReqIFExchange.Session;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace ReqIFExchange.Controllers;

/// <summary>
/// Provides the API for managing background service jobs.
/// </summary>
[Route( "api/v1/[controller]" )]
[ApiController]
public class JobsController : ControllerBase
{
    public JobsController( ITTJobManager jobManager, ITTSessionManager sessionManager,
        ILogger< JobsController > logger
    )
        {
        this.jobManager = jobManager;
        this.sessionManager = sessionManager;
        this.logger = logger;
        }

    [HttpGet( "{id}/status" )]
    public ActionResult GetStatus( Guid id )
        {
        // A status lookup has no side effects on the job or the session. A null status means the
        // manager does not know the ID; this is reported as 404 and logged here directly.
        CTTJobID jobID = new CTTJobID( id );

        CTTJobStatus? jobStatus = jobManager.GetJobStatus( jobID );
        ActionResult? result = null;
        if ( jobStatus != null )
            {
            result = new JsonResult( new CTTJobStatusResult( jobStatus ) );
            }
        else
            {
            CTTServiceError e = new CTTServiceError
                {
                clientError = "Cannot retrieve the job status from the " + Resources.ReqIFServiceName + ". " + CTTServiceError.SeeLogsMsg,
                serverError = "Cannot retrieve the job status from the " + Resources.ReqIFServiceName + ". " + GetJobNotFoundMessage( jobID ),
                cmdStat = PELROBEXDotNetCore.CmdStatus.kTargetNotFound
                };
            logger.LogError( e.serverError );
            result = new CTTServiceErrorResult( e, StatusCodes.Status404NotFound );
            }
        return result;
        }

    [HttpGet( "{id}" )]
    public IActionResult GetResult( Guid id )
        {
        CTTJobID jobID = new CTTJobID( id );

        IActionResult? result = null;
        CTTJobStatus? jobStatus = jobManager.GetJobStatus( jobID );
        string clientError = "Cannot retrieve a result from the " + Resources.ReqIFServiceName + ".";
        if ( jobStatus != null )
            {
            // A result is only taken once the job state is Finished. Any other state returns 400
            // with no command status and leaves the job registered.
            if ( jobStatus.State == CTTJobStatus.RunStatus.Finished )
                {
                // ConsumeJobResult can yield null even for a finished job, and that case becomes a
                // 500 with an undefined-condition status.
                ITTJobResult? jobResult = jobManager.ConsumeJobResult( jobID );
                if ( jobResult != null )
                    {
                    result = jobResult.CreateResponse();
                    }
                else
                    {
                    CTTServiceError error = new CTTServiceError
                        {
                        clientError = clientError + " " + CTTServiceError.SeeLogsMsg,
                        serverError = $"{clientError} '{jobID}' job finished without producing a result.",
                        cmdStat = PELROBEXDotNetCore.CmdStatus.kErrorUndefinedCondition
                        };
                    result = new CTTServiceErrorResult( error, StatusCodes.Status500InternalServerError );
                    }
                // Deregistration happens for a finished job whether or not a result was produced.
                sessionManager.DeregisterSessionJob(
                    CTTSessionUtils.GetSessionID( Request.Headers ),
                    jobID );
                }
            else
                {
                CTTServiceError error = new CTTServiceError
                    {
                    clientError = clientError + " " + CTTServiceError.SeeLogsMsg,
                    serverError = $"{clientError} '{jobID}' job is not finished."
                    };
                result = new CTTServiceErrorResult( error, StatusCodes.Status400BadRequest );
                }
            }
        else
            {
            CTTServiceError e = new CTTServiceError
                {
                clientError = clientError + " " + CTTServiceError.SeeLogsMsg,
                serverError = clientError + " " + GetJobNotFoundMessage( jobID ),
                cmdStat = PELROBEXDotNetCore.CmdStatus.kTargetNotFound
                };
            result = new CTTServiceErrorResult( e, StatusCodes.Status404NotFound );
            }
        // Error logging for this action is done in one place. The pattern only matches error
        // results whose Value is a CTTServiceErrorList, and each entry with a non-blank
        // serverError is logged.
        if ( result is CTTServiceErrorResult { Value: CTTServiceErrorList errorList } )
            {
            foreach ( CTTServiceError error in errorList.errors.Where( x => !string.IsNullOrWhiteSpace( x.serverError ) ) )
                {
                logger.LogError( error.serverError );
                }
            }
        return result;
        }

    [HttpDelete( "{id}" )]
    public ActionResult CancelJob( Guid id )
        {
        CTTJobID jobID = new CTTJobID( id );
        // Cancel and deregister run without first looking up the job, and the reply is 200 once
        // both calls return.
        jobManager.CancelJob( jobID );
        sessionManager.DeregisterSessionJob( CTTSessionUtils.GetSessionID( Request.Headers ),
            jobID );
        return Ok();
        }

    private string GetJobNotFoundMessage( CTTJobID jobID )
        {
        // The session may be absent. A null session gives the placeholder name, producing text
        // such as "'<unknown user>' user requested unknown ReqIF job: '<id>'."
        CTTReqIFSession session = sessionManager.GetSession( CTTSessionUtils.GetSessionID( Request.Headers ) );
        string username = session?.ClientContext.Username ?? "<unknown user>";
        return $"'{username}' user requested unknown ReqIF job: '{jobID}'.";
        }

    private readonly ITTJobManager jobManager;
    private readonly ITTSessionManager sessionManager;
    private readonly ILogger logger;
    }
