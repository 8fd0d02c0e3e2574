/*
 * One row of the validation report's list of unmapped types, giving the item kind, the ReqIF type
 * display name and its instance count.
 */
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Fields;

using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.ReqIF.Mapping;

namespace ReqIFExchange.Pages.ValidationReport.Models;

public class CTTReqIFValidationReportUnmappedTypeModel
{
   public CTTReqIFValidationReportUnmappedTypeModel(
      CTTReqIFTypeMapping<CTTTypeIdentifier> coreItemMapping,
      TableID entityType, ITTFieldLabelLookup renameableFields)
   {
      // Core items take their kind name from the renameable label for the given table, while links
      // use the fixed word Link.
      ItemType = renameableFields.GetUpperCaseSingular(entityType);
      ReqIFType = coreItemMapping.ReqIFType.DisplayName;
      ItemCount = coreItemMapping.ObjectInstanceCount;
   }

   public CTTReqIFValidationReportUnmappedTypeModel(CTTReqIFLinkTypeMapping linkMapping)
   {
      ItemType = "Link";
      ReqIFType = linkMapping.ReqIFType.DisplayName;
      ItemCount = linkMapping.ObjectInstanceCount;
   }

   public string ItemType { get; private set; }
   public string ReqIFType { get; private set; }
   public uint ItemCount { get; private set; }
}
