/*
 * Accepts the two steps of a ReqIF import over HTTP and turns each into a background job. Generate
 * checks the mapping choice and the caller's session, then queues a validate-import job built from
 * the session's ReqIF data source. Commit checks that the session holds import data and a live
 * token, then queues a commit job carrying a post-commit task. Both read the session ID from the
 * request headers, register the new job ID against that session and reply with the job ID at once.
 * Clients then poll for the outcome through the jobs API.
 */
using Microsoft.Extensions.Logging;
using ReqIFExchange.Controllers.Params;
using ReqIFExchange.Controllers.Results;
using ReqIFExchange.Jobs;
using ReqIFExchange.ReqIF;
using ReqIFExchange.Session;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace ReqIFExchange.Controllers;

/// <summary>
/// Provides the API for importing ReqIF data.
/// </summary>
[Route( "api/v1/[controller]" )]
[ApiController]
public class ImportController : ControllerBase
{
    /// <summary>
    /// The job manager, configuration and session manager are kept for every request, and the
    /// logger is created from the factory with this controller's type as its category.
    /// </summary>
    public ImportController(ITTJobManager jobManager, ITTReqIFServiceConfiguration configuration,
        ITTSessionManager sessionManager, ILoggerFactory loggerFactory)
        {
        this.jobManager = jobManager;
        this.configuration = configuration;
        this.sessionManager = sessionManager;
        this.logger = loggerFactory.CreateLogger<ImportController>();
        }

    [HttpPost( "generate" )]
    public IActionResult Generate( CTTImportParams importParams )
        {
        string sessionID = CTTSessionUtils.GetSessionID( Request.Headers );
        CTTReqIFSession session = sessionManager.GetSession( sessionID );

        IActionResult result;
        // Exactly one of previousMappingID and mappingFilePath must be given. Neither (both null)
        // or both (say ID 5 plus a path) gives a 400. These checks run before the session is
        // examined, so a malformed request is reported as 400 even when the session is unknown.
        if ( !importParams.previousMappingID.HasValue && importParams.mappingFilePath == null )
            {
            logger.LogError( "Either previousMappingID or mappingFilePath must be specified." );
            result = new CTTServiceErrorResult( "Failed to validate mapping. " + CTTServiceErrorResult.SeeLogsMsg,
                "Failed to validate mapping. Either previousMappingID or mappingFilePath must be specified.",
                StatusCodes.Status400BadRequest, PELROBEXDotNetCore.CmdStatus.kInvalidPathFormat );
            }
        else if ( importParams.previousMappingID.HasValue && importParams.mappingFilePath != null )
            {
            logger.LogError( "Both previousMappingID and mappingFilePath cannot both be specified at the same time." );
            result = new CTTServiceErrorResult( "Failed to validate mapping. " + CTTServiceErrorResult.SeeLogsMsg,
                "Failed to validate mapping. Both previousMappingID and mappingFilePath cannot both be specified at the same time.",
                StatusCodes.Status400BadRequest, PELROBEXDotNetCore.CmdStatus.kInvalidPathFormat );
            }
        else if ( session == null )
            {
            result = new CTTSessionNotFoundErrorResult( "Cannot validate ReqIF import data.", logger );
            }
        else
            {
            // The data source is read from the session's ReqIF directory with the session cache
            // passed along. The job gets whichever mapping source was supplied, and the other
            // stays null.
            ITTReqIFDataSource reqIFDataSource = CTTReqIFLoader.GetReqIFDataSource( session.ClientContext.ReqIFDirectoryPath, session.SessionCache );
            CTTReqIFValidateImportJobParams validateImportJobParams = new CTTReqIFValidateImportJobParams(
                importParams.mappingFilePath,
                reqIFDataSource, session, configuration, importParams.previousMappingID, logger );
            CTTReqIFValidateImportJob job = new CTTReqIFValidateImportJob( validateImportJobParams );
            // Registering the job under the session ID ties it to the caller's session; the jobs
            // API deregisters it when the result is read or the job is cancelled.
            CTTJobID jobID = jobManager.AddJob( job );
            sessionManager.RegisterSessionJob( sessionID, jobID );
            result = new JsonResult( new CTTJobStartedResult( jobID ) );
            }
        return result;
        }

    [HttpPost( "commit" )]
    public IActionResult Commit( CTTImportCommitParams commitParams )
        {
        string sessionID = CTTSessionUtils.GetSessionID( Request.Headers );
        CTTReqIFSession session = sessionManager.GetSession( sessionID );

        IActionResult result;
        // Shared prefix for every error message this action produces.
        string? preErrorMsg = "Cannot perform the ReqIF import.";
        if ( session == null )
            {
            result = new CTTSessionNotFoundErrorResult( preErrorMsg, logger );
            }
        else if ( session.SessionCache.ImportData == null )
            {
            string serverError = preErrorMsg + " The " + Properties.Resources.ReqIFServiceName +
                " did not validate a ReqIF file mapping.";
            logger.LogError( serverError );
            result = new CTTServiceErrorResult( preErrorMsg + " " + CTTServiceErrorResult.SeeLogsMsg,
                serverError, StatusCodes.Status409Conflict, null );
            }
        else if ( session.ClientContext.PELROBEXAuthToken.IsTokenExpired() )
            {
            string serverError = preErrorMsg + " The " + Properties.Resources.ReqIFServiceName +
                " session has an expired communication token.";
            logger.LogError( serverError );
            result = new CTTServiceErrorResult( preErrorMsg + " " + CTTServiceErrorResult.SeeLogsMsg,
                preErrorMsg + " The " + Properties.Resources.ReqIFServiceName + " session has an expired communication token.",
                StatusCodes.Status403Forbidden, PELROBEXDotNetCore.CmdStatus.kSessionExpired );
            }
        else
            {
            // The commit job receives the meta objects, the import log and the token cast to a
            // string from this session. The mapping goes only to the post-commit task, which is
            // given the same kind of data source as Generate uses.
            ReqIF.Import.ITTReqIFImportData importData = session.SessionCache.ImportData;
            ITTReqIFDataSource reqIFDataSource = CTTReqIFLoader.GetReqIFDataSource( session.ClientContext.ReqIFDirectoryPath, session.SessionCache );
            CTTCommitImportJobParams commitImportJobParams = new CTTCommitImportJobParams(
                importData.MetaObjects,
                configuration, logger, importData.ImportLog, (string)session.ClientContext.PELROBEXAuthToken, commitParams.ESigID,
                session.SessionCache.ServerDataLookup );

            CTTReqIFPostCommitImportTask postCommitProcessingTask = new CTTReqIFPostCommitImportTask(
                importData.Mapping, reqIFDataSource );

            // The post-commit task is handed to the job rather than run here, and the controller
            // returns as soon as the job is queued.
            CTTCommitImportJob job = new CTTCommitImportJob( commitImportJobParams,
                postCommitProcessingTask );
            CTTJobID jobID = jobManager.AddJob( job );
            sessionManager.RegisterSessionJob( sessionID, jobID );
            result = new JsonResult( new CTTJobStartedResult( jobID ) );
            }
        return result;
        }

    private readonly ITTJobManager jobManager;
    private readonly ITTReqIFServiceConfiguration configuration;
    private readonly ITTSessionManager sessionManager;
    private readonly ILogger logger;
    }
