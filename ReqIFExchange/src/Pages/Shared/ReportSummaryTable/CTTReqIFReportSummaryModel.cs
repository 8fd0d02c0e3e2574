/*
 * Assembles the import report's summary strings: the file and mapping names, per-type counts of
 * what will be imported, and a count of log messages by level. The three type summaries are
 * computed only when showTypeRow is true and otherwise stay null. The messages summary is always
 * built.
 */
using ReqIFExchange.ReqIF;
using ReqIFExchange.ReqIF.Import;

namespace ReqIFExchange.Pages.Shared.ReportSummaryTable;

public class CTTReqIFReportSummaryModel
{
   public CTTReqIFReportSummaryModel(ITTReqIFImportData importData, CTTReqIFImportLog log, bool showTypeRow)
   {
      ReqIFFileName = importData.ReqIFFileName;
      MappingFileName = importData.ReqIFMappingName;
      ShowTypeRow = showTypeRow;
      if (showTypeRow)
      {
         // Each type compares the number of objects in the file with the number held in the meta
         // objects, using the renameable labels for documents and requirements.
         DocumentSummary = BuildTypeSummaryString(importData.DocumentFileCount,
            importData.MetaObjects.GetRequirementDocuments().Count,
            importData.ExistingDataLookup.FieldLabelLookup.Documents_LS,
            importData.ExistingDataLookup.FieldLabelLookup.Documents_LP);
         RequirementSummary = BuildTypeSummaryString(importData.RequirementFileCount,
            importData.MetaObjects.GetRequirements().Count,
            importData.ExistingDataLookup.FieldLabelLookup.Requirements_LS,
            importData.ExistingDataLookup.FieldLabelLookup.Requirements_LP);
         // Links have no renameable label, so fixed words are used.
         LinksSummary = BuildTypeSummaryString(importData.LinkFileCount, importData.MetaObjects.GetLinks().Count,
            "link", "links");
      }

      MessagesSummary = BuildMessagesSummaryString(log);
   }

   public string ReqIFFileName { get; private set; }

   public string MappingFileName { get; private set; }

   public bool ShowTypeRow { get; }

   public string DocumentSummary { get; private set; }
   public string RequirementSummary { get; private set; }
   public string LinksSummary { get; private set; }

   public string MessagesSummary { get; private set; }

   private string BuildTypeSummaryString(int fileCount, int mappedCount,
      string typeNameSingular, string typeNamePlural)
   {
      string summary = "";
      // A file count of zero yields an empty string, whatever mappedCount is.
      if (fileCount > 0)
      {
         // With labels item and items: 3 of 3 gives "All 3 items will be imported", 0 of 1 gives
         // "No item will be imported", and 2 of 5 gives "Only 2 of 5 items will be imported". The
         // partial case always uses the plural.
         if (mappedCount == fileCount)
         {
            summary =
               $"All {mappedCount} {(mappedCount == 1 ? typeNameSingular : typeNamePlural)} will be imported";
         }
         else if (mappedCount == 0)
         {
            summary = $"No {(fileCount == 1 ? typeNameSingular : typeNamePlural)} will be imported";
         }
         else
         {
            summary = $"Only {mappedCount} of {fileCount} {typeNamePlural} will be imported";
         }
      }

      return summary;
   }

   private string BuildMessagesSummaryString(CTTReqIFImportLog log)
   {
      // All four levels start at zero so each lookup below finds its key; a message whose level is
      // not one of these four makes the indexer throw.
      Dictionary<CTTReqIFLogMessage.CTTLogLevel, uint> messageCounter =
         new Dictionary<CTTReqIFLogMessage.CTTLogLevel, uint>
         {
            {
               CTTReqIFLogMessage.CTTLogLevel.FatalError, 0
            },
            {
               CTTReqIFLogMessage.CTTLogLevel.Error, 0
            },
            {
               CTTReqIFLogMessage.CTTLogLevel.Warning, 0
            },
            {
               CTTReqIFLogMessage.CTTLogLevel.Information, 0
            }
         };

      foreach (CTTReqIFImportMessage message in log.Messages)
      {
         ++messageCounter[message.MessageLevel];
      }

      // Parts run from most to least severe. Zero counts produce empty strings that the join
      // drops, so 0 fatal, 2 errors, 0 warnings and 1 information give two comma-separated parts,
      // and an empty log gives an empty string.
      List<string> summaryParts =
      [
         BuildLogLevelString(CTTReqIFLogMessage.CTTLogLevel.FatalError,
            messageCounter[CTTReqIFLogMessage.CTTLogLevel.FatalError]),
         BuildLogLevelString(CTTReqIFLogMessage.CTTLogLevel.Error,
            messageCounter[CTTReqIFLogMessage.CTTLogLevel.Error]),
         BuildLogLevelString(CTTReqIFLogMessage.CTTLogLevel.Warning,
            messageCounter[CTTReqIFLogMessage.CTTLogLevel.Warning]),
         BuildLogLevelString(CTTReqIFLogMessage.CTTLogLevel.Information,
            messageCounter[CTTReqIFLogMessage.CTTLogLevel.Information])
      ];

      return string.Join(", ", summaryParts.Where(part => !String.IsNullOrEmpty(part)));
   }

   private string BuildLogLevelString(CTTReqIFLogMessage.CTTLogLevel level, uint count)
   {
      // count is unsigned, so this branch is taken only on zero.
      if (count <= 0)
      {
         return "";
      }

      // The plural flag is count > 1, so a single message gets the singular name.
      return
         $"{count} {CTTReqIFLogMessage.GetLogLevelName(level, false, count > 1)}";
   }
}
