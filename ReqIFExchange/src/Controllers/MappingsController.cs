/*
 * Serves ReqIF import mappings in three ways: it starts a background job that generates a mapping,
 * it lists stored mappings that share type identifiers with the session's ReqIF data, and it hides
 * a stored mapping. The generate and history actions resolve the session from the request headers
 * and load the data source from the session's directory and cache. The delete action works only on
 * the database context. Deleting just sets a flag, and the history query skips flagged mappings,
 * so hidden mappings stop being offered while their rows remain.
 */
using System;
using System.Linq;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using ReqIFExchange.Controllers.Params;
using ReqIFExchange.Controllers.Results;
using ReqIFExchange.Database;
using ReqIFExchange.Jobs;
using ReqIFExchange.ReqIF;
using ReqIFExchange.Session;

namespace ReqIFExchange.Controllers;

/// <summary>
/// Provides the API for managing ReqIF import mappings.
/// </summary>
[Route( "api/v1/[controller]" )]
[ApiController]
public class MappingsController : ControllerBase
{
    /// <summary>
    /// The logger category is this controller's type. The database context is used directly by the
    /// history and delete actions.
    /// </summary>
    public MappingsController( ITTJobManager jobManager, ITTSessionManager sessionManager,
        ILoggerFactory loggerFactory, ITTReqIFServiceConfiguration configuration,
        CTTReqIFDbContext dbContext )
        {
        this.jobManager = jobManager;
        this.sessionManager = sessionManager;
        this.logger = loggerFactory.CreateLogger( typeof( MappingsController ) );
        this.configuration = configuration;
        this.dbContext = dbContext;
        }

    [HttpPost( "generate" )]
    public async Task< IActionResult > PostGenerate( CTTMappingGenerateParams generateParams = null )
        {
        string sessionID = CTTSessionUtils.GetSessionID( Request.Headers );
        CTTReqIFSession session = sessionManager.GetSession( sessionID );

        IActionResult result = null;
        if ( session == null )
            {
            result = new CTTSessionNotFoundErrorResult( "Cannot generate the ReqIF mapping file.", logger );
            }
        else
            {
            ITTReqIFDataSource reqIFDataSource;
            // Loading the data source is run on the thread pool and awaited, so the request thread
            // is not held while it loads.
            reqIFDataSource = await Task<ITTReqIFDataSource>.Run(
                () => CTTReqIFLoader.GetReqIFDataSource( session.ClientContext.ReqIFDirectoryPath, session.SessionCache ) );

            // Besides the data source, the job receives the token as a string, the ReqIF directory
            // path and the session's server data lookup.
            CTTGenerateMappingsJobParams jobParams = new CTTGenerateMappingsJobParams(
                reqIFDataSource, configuration, (string)session.ClientContext.PELROBEXAuthToken, session.ClientContext.ReqIFDirectoryPath, logger,
                session.SessionCache.ServerDataLookup,
                generateParams?.previousMappingID );
            CTTGenerateMappingsJob job = new CTTGenerateMappingsJob( jobParams );
            CTTJobID jobID = jobManager.AddJob( job );
            sessionManager.RegisterSessionJob( sessionID, jobID );
            result = new JsonResult( new CTTJobStartedResult( jobID ) );
            }
        return result;
        }

    [HttpGet( "history" )]
    public IActionResult GetImportTypeMappings()
        {
        string sessionID = CTTSessionUtils.GetSessionID( Request.Headers );
        CTTReqIFSession session = sessionManager.GetSession( sessionID );

        IActionResult result;
        if ( session == null )
            {
            result = new CTTSessionNotFoundErrorResult( "Cannot retrieve the ReqIF mapping history.", logger );
            }
        else
            {
            // Store the IDs (e.g. AttributeDefinitionIdentifier, etc...) into a hash table,
            // as they are used when looking up the database history for mappings containing the same IDs
            ITTReqIFDataSource reqIFDataSource = CTTReqIFLoader.GetReqIFDataSource(
                session.ClientContext.ReqIFDirectoryPath,
                session.SessionCache );

            // Duplicate identifiers collapse in the set, so TotalIDCount counts distinct type
            // identifiers. A null identifier is allowed as an entry.
            var reqIFIds = new System.Collections.Generic.HashSet<string?>( reqIFDataSource.GetAllTypeIdentifiers() );

            // Only DbException is caught. It is logged with the exception and becomes a 500
            // carrying a database command status.
            try
                {
                // AsEnumerable moves the rest of the pipeline into memory: every type-mapping row
                // is read, kept if its ReqIFTypeId is in the set, grouped by import mapping and
                // joined to visible import mappings. MatchingIDCount is the group size plus that
                // mapping's rows whose type ID is the literal
                // ReqIFSpecificationTypeAttributeDefinition. MappingTotalCount is all its rows,
                // and each of these counts runs a further query. For example, 3 matches plus 1
                // such row out of 10 rows, with 8 IDs in the set, gives 4, 10 and 8.
                var mappings = dbContext.Set<Database.Models.Mapping.CTTTypeMappingModel>()
                    .AsEnumerable()
                    .Where( tm => reqIFIds.Contains( tm.ReqIFTypeId ) )
                    .GroupBy( tm => tm.ImportMappingId )
                    .Join( dbContext.Set<Database.Models.Mapping.CTTImportMappingModel>(), g => g.Key,
                        im => im.Id,
                        ( g, im ) => new { g, im } )
                    .Where( ti => !ti.im.IsHiddenForImport )
                    .Select( ti => new CTTPreviousImportTypeMapping
                        {
                        Id = ti.im.Id,
                        Description = ti.im.Description,
                        LastUsed = ti.im.LastUsed,
                        MatchingIDCount = ti.g.Count() +
                            dbContext.Set<Database.Models.Mapping.CTTTypeMappingModel>()
                            .Where( tm => tm.ImportMappingId == ti.im.Id &&
                                tm.ReqIFTypeId == "ReqIFSpecificationTypeAttributeDefinition" )
                            .Select( tm => tm.ImportMappingId )
                            .Count(),
                        MappingTotalCount = dbContext.Set<Database.Models.Mapping.CTTTypeMappingModel>()
                            .Where( tm => tm.ImportMappingId == ti.im.Id )
                            .Select( tm => tm.ImportMappingId )
                            .Count(),
                        TotalIDCount = reqIFIds.Count,
                        Filename = ti.im.Filename
                        }
                    ).ToList();

                // Mappings with no matching identifier never form a group, so they are absent from
                // the list rather than listed with zero.
                result = new JsonResult( new CTTGetImportTypeMappingsResult {Mappings = mappings} );
                }
            catch ( System.Data.Common.DbException exc )
                {
                logger.LogError( exc,
                    "A database error occurred when finding previous ReqIF import mapping information." );
                result = new CTTServiceErrorResult(
                    "A database error occurred when finding previous ReqIF import mapping information. " +
                    CTTServiceErrorResult.SeeLogsMsg,
                    "A database error occurred when finding previous ReqIF import mapping information. " +
                    exc.Message, StatusCodes.Status500InternalServerError, PELROBEXDotNetCore.CmdStatus.kErrorDatabaseSignal );
                }
            }
        return result;
        }

    [HttpDelete( "{mappingID}" )]
    public async Task< IActionResult > DeleteMapping( uint mappingID )
        {
        IActionResult result = null;
        try
            {
            Database.Models.Mapping.CTTImportMappingModel mapping =
                await dbContext.ImportMappingModels.FindAsync( mappingID );
            if ( mapping == null )
                {
                result = new CTTServiceErrorResult(
                    "Cannot find previous ReqIF import mapping information to delete. " +
                    CTTServiceError.SeeLogsMsg,
                    $"Cannot find previous ReqIF import mapping information with ID [{mappingID}] to delete.", StatusCodes.Status404NotFound,
                    PELROBEXDotNetCore.CmdStatus.kTargetNotFound );
                // The message template fills {mappingID} from the argument as a structured log
                // value.
                logger.LogError( "Cannot find previous ReqIF import mapping information with ID [{mappingID}] to delete.", mappingID );
                }
            else
                {
                // The row is kept and only flagged hidden, which the history query filters out.
                // SaveChangesAsync persists the flag, and the reply is 204.
                mapping.IsHiddenForImport = true;

                await dbContext.SaveChangesAsync();

                result = NoContent();
                }
            }
        catch ( System.Data.Common.DbException exc )
            {
            // A database failure during the lookup or the save becomes a 500 with a database
            // command status, and the exception is logged together with the mapping ID.
            logger.LogError( exc,
                "A database error occurred when deleting previous ReqIF import mapping information with ID {mappingID}",
                mappingID );
            result = new CTTServiceErrorResult(
                "A database error occurred when deleting previous ReqIF import mapping information. " +
                CTTServiceErrorResult.SeeLogsMsg,
                $"A database error occurred when deleting previous ReqIF import mapping information with ID {mappingID}. {exc.Message}", StatusCodes.Status500InternalServerError, PELROBEXDotNetCore.CmdStatus.kErrorDatabaseSignal );
            }
        return result;
        }

    private readonly ITTJobManager jobManager;
    private readonly ITTSessionManager sessionManager;
    private readonly ILogger logger;
    private readonly ITTReqIFServiceConfiguration configuration;
    private readonly CTTReqIFDbContext dbContext;
    }
