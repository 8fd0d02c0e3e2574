/*
 * Builds the view models for the import result report from one import's data: the summary table,
 * the count table and the messages table. The summary and messages models read the import log, and
 * the count model reads the meta objects. Each call creates a new model, and the report timestamp
 * comes from the base generator.
 */
using Microsoft.AspNetCore.Html;
using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.Pages.Shared;
using ReqIFExchange.Pages.Shared.ImportMessagesTable;
using ReqIFExchange.Pages.Shared.ReportSummaryTable;
using ReqIFExchange.Pages.Shared.ReqIFImport;
using ReqIFExchange.Session;
using ReqIFExchange.MetaObjects;

namespace ReqIFExchange.Pages.ImportResultReport
{
    public class CTTReqIFImportResultReportModelGenerator : CTTReqIFImportBaseModelGenerator
    {
        public CTTReqIFImportResultReportModelGenerator(ITTReqIFImportData importData)
            : base(importData)
        {
        }

        public CTTReqIFReportSummaryModel BuildReportSummaryModel()
        {
            // The import data and its log are passed separately, and the third argument is fixed
            // to false for this report.
            return new CTTReqIFReportSummaryModel(this.ImportData, this.ImportData.ImportLog, false);
        }

        public CTTReqIFImportResultReportCountTableModel BuildCountTableModel()
        {
            return new CTTReqIFImportResultReportCountTableModel(this.ImportData);
        }

        public CTTReqIFImportMessagesModel BuildMessagesModel()
        {
            return new CTTReqIFImportMessagesModel(this.ImportData.ImportLog);
        }
    }
}
