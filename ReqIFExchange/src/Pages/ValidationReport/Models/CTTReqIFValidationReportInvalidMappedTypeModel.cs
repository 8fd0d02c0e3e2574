/*
 * Builds one report row for a ReqIF type whose mapping to a PELROBEX type is reported as invalid,
 * from either an item type mapping or a link type mapping. Both constructors fill the same four
 * display properties and copy the message texts of the type mapping log into Messages. The status
 * comes from the highest severity in that log.
 */
using System.Collections.Generic;
using System.Linq;
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Fields;
using ReqIFExchange.Pages.ValidationReport.Utils;
using ReqIFExchange.ReqIF;
using ReqIFExchange.ReqIF.Mapping;

namespace ReqIFExchange.Pages.ValidationReport.Models;

public class CTTReqIFValidationReportInvalidMappedTypeModel
{
    public List<string> Messages { get; } = new List<string>();

    /// <summary>
    /// The item label comes from the field label lookup for the entity type, while the link
    /// constructor always uses the literal "Link".
    /// </summary>
    public CTTReqIFValidationReportInvalidMappedTypeModel(CTTReqIFTypeMapping<CTTTypeIdentifier> coreItemMapping, TableID entityType, ITTFieldLabelLookup renameableFields)
    {
        ImportStatus = CTTReqIFValidationReportImportStatusUtil.GetImportStatusFromMessageSeverity(coreItemMapping.TypeMappingLog.GetHighestSeverity());
        ItemType = renameableFields.GetUpperCaseSingular(entityType);
        ReqIFType = coreItemMapping.ReqIFType.DisplayName;
        // When the mapped type did not resolve, the text the user supplied is shown in its place.
        PELROBEXType = coreItemMapping.PELROBEXType?.TypeDisplayName ?? coreItemMapping.ProvidedMappingText;
        AppendLogMessages(coreItemMapping.TypeMappingLog);
    }

    public CTTReqIFValidationReportInvalidMappedTypeModel(CTTReqIFLinkTypeMapping linkMapping)
    {
        ImportStatus = CTTReqIFValidationReportImportStatusUtil.GetImportStatusFromMessageSeverity(linkMapping.TypeMappingLog.GetHighestSeverity());
        ItemType = "Link";
        ReqIFType = linkMapping.ReqIFType.DisplayName;
        PELROBEXType = linkMapping.PELROBEXType?.Name ?? linkMapping.ProvidedMappingText;
        AppendLogMessages(linkMapping.TypeMappingLog);
    }
    public CTTReqIFValidationReportImportStatus ImportStatus { get; private set; }
    public string ItemType { get; private set; }
    public string ReqIFType { get; private set; }
    public string PELROBEXType { get; private set; }

    private void AppendLogMessages(CTTReqIFLog log)
    {
        Messages.AddRange(log.Messages.Select(message => message.Message));
    }
}
