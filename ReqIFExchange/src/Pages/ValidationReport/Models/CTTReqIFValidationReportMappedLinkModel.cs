/*
 * Builds the report entry for a ReqIF link type mapped to a resolved PELROBEX link type. It rolls
 * the status and messages of the type mapping together with those of every field mapping on the
 * link.
 */
using System.Collections.Generic;
using System.Linq;
using ReqIFExchange.Pages.ValidationReport.Utils;
using ReqIFExchange.ReqIF.Mapping;

namespace ReqIFExchange.Pages.ValidationReport.Models;

public class CTTReqIFValidationReportMappedLinkModel
{
    public List<string> Messages { get; } = new List<string>();

    public CTTReqIFValidationReportMappedLinkModel(CTTReqIFLinkTypeMapping mapping)
    {
        ImportStatus = GetMappingStatus(mapping);
        ReqIFType = mapping.ReqIFType.DisplayName;
        // PELROBEXType is read without a null check, so this model expects a link whose target type is
        // resolved.
        PELROBEXType = mapping.PELROBEXType.Name;
        AppendLogMessages(mapping);
    }

    public CTTReqIFValidationReportImportStatus ImportStatus { get; private set; }
    public string ReqIFType { get; private set; }
    public string PELROBEXType { get; private set; }

    private CTTReqIFValidationReportImportStatus GetMappingStatus(CTTReqIFLinkTypeMapping mapping)
    {
        // Starts from the worst severity in the type log, then raises it by the worst severity of
        // each field log, so one failing field marks the whole link. Field status here uses
        // severity alone, so NotMapped cannot arise.
        CTTReqIFValidationReportImportStatus status = CTTReqIFValidationReportImportStatusUtil.GetImportStatusFromMessageSeverity(mapping.TypeMappingLog.GetHighestSeverity());

        foreach (var fieldMapping in mapping.FieldMappingLookup.FieldMappings)
        {
            status = CTTReqIFValidationReportImportStatusUtil.HigherSeverityStatus(status, CTTReqIFValidationReportImportStatusUtil.GetImportStatusFromMessageSeverity(fieldMapping.FieldMappingLog.GetHighestSeverity()));
        }

        return status;
    }

    private void AppendLogMessages(CTTReqIFLinkTypeMapping mapping)
    {
        // Type messages come first, then each field's messages in lookup order.
        Messages.AddRange(mapping.TypeMappingLog.Messages.Select(message => message.Message));

        foreach (var fieldMapping in mapping.FieldMappingLookup.FieldMappings)
        {
            Messages.AddRange(fieldMapping.FieldMappingLog.Messages.Select(message => message.Message));
        }
    }
}
