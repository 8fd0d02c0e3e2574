/*
 * Holds the label and count for documents, requirements and links in the import count table; each
 * label pairs with the count declared beneath it.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace ReqIFExchange.Pages.ImportResultReport {
   public class CTTReqIFImportResultReportCountTableModel : PageModel {
      public string RequirementDocumentLabel { get; set; }
      public int RequirementDocumentCount { get; set; }

      public string RequirementLabel         { get; set; }
      public int RequirementCount            { get; set; }

      public string LinkLabel                { get; set; }
      public int LinkCount                   { get; set; }
   }
}
