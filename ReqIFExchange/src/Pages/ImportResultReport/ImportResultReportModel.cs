/*
 * Serves the import result report page. It finds the caller's session from the request headers
 * and, if that session holds import data, fills the timestamp, summary, count and message models
 * for the page. Without import data it returns a bad request and logs who asked.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Logging;
using ReqIFExchange.Pages.Shared;
using ReqIFExchange.Pages.Shared.ImportMessagesTable;
using ReqIFExchange.Pages.Shared.ReportSummaryTable;
using ReqIFExchange.Session;

namespace ReqIFExchange.Pages.ImportResultReport
{
    public class ImportResultReportModel : PageModel
    {
        private readonly ITTSessionManager sessionManager;
        private readonly ILogger<ImportResultReportModel> logger;

        public ImportResultReportModel(ITTSessionManager sessionManager, ILogger<ImportResultReportModel> logger)
        {
            this.sessionManager = sessionManager;
            this.logger = logger;
        }

        public string ReportTimestamp { get; private set; }

        public CTTReqIFReportSummaryModel ReportSummary { get; private set; }

        public CTTReqIFImportResultReportCountTableModel CountModel { get; private set; }

        public CTTReqIFImportMessagesModel Messages { get; private set; }

        public IActionResult OnGet()
        {
            IActionResult result = null;

            CTTReqIFSession reqIFSession = this.sessionManager.GetSession(CTTSessionUtils.GetSessionID(this.Request.Headers));
            // The null-conditional checks cover three cases: a missing session, a missing cache,
            // and a session in which no import ran.
            if (reqIFSession?.SessionCache?.ImportData != null)
            {
                var modelGenerator = new CTTReqIFImportResultReportModelGenerator(reqIFSession.SessionCache.ImportData);

                this.ReportTimestamp = modelGenerator.BuildReportTimestamp();
                this.ReportSummary = modelGenerator.BuildReportSummaryModel();
                this.CountModel = modelGenerator.BuildCountTableModel();
                this.Messages = modelGenerator.BuildMessagesModel();

                result = this.Page();
            }
            else
            {
                result = this.BadRequest();

                // The session may exist without import data, so its username is used when there is
                // one and "unknown" otherwise.
                string requestor = reqIFSession?.ClientContext.Username ?? "unknown";
                this.logger.LogError($"'{requestor}' user requested an import result report, but an import was not performed.");
            }

            return result;
        }
    }
}
