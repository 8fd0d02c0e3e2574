/*
 * Builds the report entry for one ReqIF attribute mapped to a PELROBEX field. The status comes
 * from the field mapping's log. For enumerated (dropdown) mappings the per-value mappings are then
 * scanned, which can raise the status to Error, add messages and collect the menu items that will
 * be created. Messages holds the log texts first, then the per-value errors, then one summary of
 * unmapped values.
 */
using System.Collections.Generic;
using System.Linq;
using ReqIFExchange.Pages.ValidationReport.Utils;
using ReqIFExchange.ReqIF;
using ReqIFExchange.ReqIF.Mapping;

namespace ReqIFExchange.Pages.ValidationReport.Models;

public class CTTReqIFValidationReportMappedFieldModel
{
    public List<string> Messages { get; } = new List<string>();
    public List<string> NewDropdownFieldValues { get; } = new List<string>();

    public CTTReqIFValidationReportMappedFieldModel(CTTReqIFFieldMapping mapping, System.StringComparer comparer)
    {
        ImportStatus = CTTReqIFValidationReportImportStatusUtil.GetImportStatusForFieldMapping(mapping);
        ReqIfField = mapping.ReqIFAttribute.DisplayName;
        // Empty string when the user supplied no mapping text.
        PELROBEXField = mapping.ProvidedMappingText ?? "";
        AppendFieldMessages(mapping.FieldMappingLog);

        // Runs after ImportStatus is set, because the dropdown pass can only raise that status
        // through HigherSeverityStatus.
        if (mapping is CTTReqIFEnumFieldMapping dropdownMapping)
        {
            BuildDropdownFieldSpecificData(dropdownMapping, comparer);
        }
    }

    public CTTReqIFValidationReportImportStatus ImportStatus { get; private set; }
    public string ReqIfField { get; private set; }
    public string PELROBEXField { get; private set; }

    private void AppendFieldMessages(CTTReqIFLog log)
    {
        Messages.AddRange(log.Messages.Select(message => message.Message));
    }

    private void BuildDropdownFieldSpecificData(CTTReqIFEnumFieldMapping dropdownMapping, System.StringComparer comparer)
    {
        uint unmappedCount = 0;
        bool isError = false;

        foreach (var mapping in dropdownMapping.ValueMappings.Mappings)
        {
            // Statuses not listed here add nothing to the report.
            switch (mapping.Status)
            {
                case CTTReqIFEnumValueMapping.EnumValueMappingStatus.ManuallyMappedToNothing:
                    unmappedCount++;
                    break;

                case CTTReqIFEnumValueMapping.EnumValueMappingStatus.ManuallyMappedToInvalid:
                    Messages.Add($"Cannot map ReqIF '{mapping.EnumValue.DisplayName}' value to {PELROBEXDotNetCore.Resources.PELROBEXProductName} '{mapping.MenuItemLabel}' menu item value because it does not exist.");
                    isError = true;
                    break;

                case CTTReqIFEnumValueMapping.EnumValueMappingStatus.AutoMappedToNew:
                    NewDropdownFieldValues.Add(mapping.EnumValue.DisplayName);
                    break;

                case CTTReqIFEnumValueMapping.EnumValueMappingStatus.AutoMappedToInvalid:
                    Messages.Add($"Cannot automatically create a menu item with the name '{mapping.EnumValue.DisplayName}' because it is {mapping.EnumValue.DisplayName.Length} characters. The maximum length for a menu item is {255} characters.");
                    isError = true;
                    break;
            }
        }

        if (isError)
        {
            // Any invalid value makes the whole field at least Error, and a status ranked higher
            // than Error is kept.
            ImportStatus = CTTReqIFValidationReportImportStatusUtil.HigherSeverityStatus(ImportStatus, CTTReqIFValidationReportImportStatus.Error);
        }

        if (unmappedCount > 0)
        {
            // For example, 3 values mapped to nothing give "3 ReqIF values were not mapped and
            // will not be imported.", while 1 gives "1 ReqIF value was not mapped…".
            Messages.Add($"{unmappedCount} ReqIF {(unmappedCount == 1 ? "value was" : "values were")} not mapped and will not be imported.");
        }

        // Sorted with the caller's comparer, the same one the type model uses to order its field
        // list.
        NewDropdownFieldValues.Sort(comparer);
    }
}
