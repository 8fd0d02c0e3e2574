/*
 * Holds the header values for a report summary table: project, mapping file, ReqIF file, format
 * and summary texts for documents, requirements, links and messages.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace ReqIFExchange.Pages.Shared.ReportSummaryTable {
   public class CTTReqIFReportSummaryModel : PageModel {
      public string ProjectName     { get; set; }
      public string MappingFileName { get; set; }
      public string ReqIFFileName   { get; set; }
      public string FileFormat      { get; set; }

      /// <summary>
      /// True when any of the three type summaries has text; MessagesSummary does not affect it.
      /// </summary>
      public bool ShowTypeRow => (false == string.IsNullOrEmpty(DocumentSummary)
                                || false == string.IsNullOrEmpty(RequirementSummary)
                                || false == string.IsNullOrEmpty(LinksSummary));

      public string DocumentSummary { get; set; }
      public string RequirementSummary { get; set; }
      public string LinksSummary { get; set; }
      public string MessagesSummary { get; set; }
   }
}
