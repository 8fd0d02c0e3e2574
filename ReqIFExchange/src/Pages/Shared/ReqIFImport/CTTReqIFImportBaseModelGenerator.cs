/*
 * Base for report model generators; it holds the import data and a case-insensitive,
 * current-culture comparer that subclasses use for sorting.
 */
using ReqIFExchange.ReqIF.Import;

namespace ReqIFExchange.Pages.Shared.ReqIFImport;

public class CTTReqIFImportBaseModelGenerator
{
   public CTTReqIFImportBaseModelGenerator(ITTReqIFImportData importData)
   {
      ImportData = importData;
      StandardComparer = StringComparer.CurrentCultureIgnoreCase;
   }

   protected ITTReqIFImportData ImportData { get; }
   protected StringComparer StandardComparer { get; }

   public string BuildReportTimestamp()
   {
      // Converts the current UTC time into the client's time zone and formats it with the client's
      // locale.
      return TimeZoneInfo.ConvertTime(DateTime.UtcNow, ImportData.ClientLocalization.TimeZone)
         .ToString(ImportData.ClientLocalization.Locale);
   }
}
