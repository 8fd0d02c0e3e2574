/*
 * Supplies one source file's import messages to the messages table and formats each message's
 * severity, source and resolution columns as display strings.
 */
using System.Collections.Generic;
using System.Net;
using ReqIFExchange.Attributes;
using ReqIFExchange.ReqIF.Import;
using static ReqIFExchange.ReqIF.CTTReqIFLogMessage;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace ReqIFExchange.Pages.Shared.ImportMessagesTable {
   public class CTTReqIFImportMessagesModel : PageModel {
      public string SourceFileName { get; set; }
      public List<CTTReqIFImportMessage> Messages { get; set; }
      /// <summary>
      /// Reads Messages directly, so the list must be set before the view asks; an empty list gives
      /// false.
      /// </summary>
      public bool HaveData => Messages.Count > 0;

      public string GetSeverity(CTTReqIFImportMessage message) {
         string severity = "";
         // Error and Fail both show as "ERROR", Warning as "WARNING", and any other level leaves
         // the column empty.
         switch (message.MessageLevel) {
            case CTTLogLevel.Error:
            case CTTLogLevel.Fail:
               severity = "ERROR";
               break;

            case CTTLogLevel.Warning:
               severity = "WARNING";
               break;
         }

         return severity;
      }

      public string GetSource(CTTReqIFImportMessage message) {
         var source = message.Source;

         // A set id is appended in parentheses, so source "Spec" with id "7" gives "Spec (7)".
         if (message.SourceId.IsValueSet) {
            source += $" ({message.SourceId.Value})";
         }

         return source;
      }

      public string GetResolution(CTTReqIFImportMessage message) {
         var resolution = new List<string>();

         if (message.AsRequirementTypeId.IsValueSet) {
            resolution.Add(WebUtility.HtmlEncode($"As requirement type ({message.AsRequirementTypeId.Value})"));
         }

         if (message.AsDocumentTypeId.IsValueSet) {
            resolution.Add(WebUtility.HtmlEncode($"As document type ({message.AsDocumentTypeId.Value})"));
         }

         if (message.AsLinkTypeId.IsValueSet) {
            resolution.Add(WebUtility.HtmlEncode($"As link type ({message.AsLinkTypeId.Value})"));
         }

         // Each part is HTML-encoded before joining with "<br/>", so the view can print the result
         // unencoded; with no id set the result is empty.
         return string.Join("<br/>", resolution);
      }
   }
}
