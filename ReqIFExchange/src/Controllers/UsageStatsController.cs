/*
 * GET endpoint reporting usage statistics from the database context: how many import mappings,
 * imports and stored ReqIF documents exist, and the ReqIFData length of the largest document. Each
 * figure is a query on the EF Core context. A DbException is logged and turned into a 500
 * DATABASEERROR response, while other exceptions are not caught here.
 */
using System;
using System.Data.Common;
using System.Linq;
using PELROBEXDotNetCore;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using ReqIFExchange.Controllers.Results;
using ReqIFExchange.Database;
using ReqIFExchange.Database.Models;
using ReqIFExchange.Database.Models.Mapping;
using ReqIFExchange.Database.Models.ReqIF;

namespace ReqIFExchange.Controllers
{
    [Route("api/v1/[controller]")]
    [ApiController]
    public class UsageStatsController : ControllerBase
    {
        public UsageStatsController(ILoggerFactory loggerFactory, CTTReqIFDbContext dbContext)
        {
            _logger = loggerFactory.CreateLogger<UsageStatsController>();
            this.dbContext = dbContext;
        }


        // GET api/<controller>
        [HttpGet]
        public IActionResult Get()
        {
            IActionResult result = null;
            try
            {
                // Selecting Id before Count leaves the result unchanged; each of these lines
                // counts every row in its table.
                var mappingCount = dbContext.Set<CTTImportMappingModel>().Select(im => im.Id).Count();
                var importCount = dbContext.Set<CTTReqIFImportModel>().Select(imports => imports.Id).Count();
                // An identity projection, so documentEntries remains a query over every document;
                // it runs twice, once for Count and once for the ordered query below.
                var documentEntries = dbContext.Set<CTTReqIFDocumentModel>().Select(documents => documents);
                var documentCount = documentEntries.Count();
                var maxDocumentSize = 0;
                // First throws on an empty sequence, so with no documents the maximum stays 0.
                if (documentCount > 0)
                {
                    // Documents are ordered by ReqIFData length and the longest is taken; for
                    // example, lengths 10, 250 and 40 give 250.
                    maxDocumentSize = documentEntries.OrderByDescending(g => g.ReqIFData.Length).First().ReqIFData.Length;
                }

                result = new JsonResult(new CTTPhoneHomeStatsResult
                {
                    MappingCount = mappingCount,
                    ImportCount = importCount,
                    DocumentCount = documentCount,
                    MaxDocumentSize = maxDocumentSize
                });
            }
            catch (DbException dbEx)
            {
                _logger.LogError(dbEx, $"A database error occurred when getting phone home statistics.");
                // The client message ends with the see-logs hint; the raw database message appears
                // only in the server text.
                result = new CTTServiceErrorResult($"A database error occurred when getting phone home statistics. {CTTServiceErrorResult.SeeLogsMsg}",
                  $"A database error occurred when getting phone home statistics. {dbEx.Message}", StatusCodes.Status500InternalServerError, CmdStatus.DATABASEERROR);
            }

            return result;
        }

        private readonly ILogger _logger;
        private readonly CTTReqIFDbContext dbContext;
    }
}
