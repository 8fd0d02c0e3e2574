/*
 * Builds the report section for one ReqIF type mapped to a PELROBEX type: a header, the count of
 * items to import, and the type's field mappings split into two lists. Fields the user tried to
 * map are each wrapped in a field model, and fields left unmapped are listed by ReqIF name. Both
 * lists are sorted by ReqIF display name with the caller's comparer, and special document type
 * mappings are left out of both.
 */
using System.Collections.Generic;
using System.Linq;
using PELROBEXDotNetCore;
using ReqIFExchange.Pages.ValidationReport.Utils;
using ReqIFExchange.ReqIF.Mapping;

namespace ReqIFExchange.Pages.ValidationReport.Models;

public class CTTReqIFValidationReportMappedTypeModel
{
    public List<CTTReqIFValidationReportMappedFieldModel> MappedFields { get; } = new List<CTTReqIFValidationReportMappedFieldModel>();

    public CTTReqIFValidationReportMappedTypeModel(CTTReqIFTypeMapping<CTTTypeIdentifier> typeMapping, System.StringComparer comparer)
    {
        Header = BuildHeader(typeMapping);
        ItemCount = BuildItemCount(typeMapping.ObjectInstanceCount);
        // Replaces the empty list from the property initializer.
        MappedFields = BuildMappedFields(typeMapping.FieldMappingLookup.FieldMappings, comparer);
        UnmappedFields = BuildUnmappedFields(typeMapping.FieldMappingLookup.FieldMappings, comparer);
    }

    public string Header { get; private set; }
    public string ItemCount { get; private set; }
    public bool HaveMappedFields => MappedFields.Count > 0;
    public List<string> UnmappedFields { get; private set; }
    public bool HaveUnmappedFields => UnmappedFields.Count > 0;

    private string BuildHeader(CTTReqIFTypeMapping<CTTTypeIdentifier> typeMapping)
    {
        // We have special a case for attachments because its really just showing the Document type.
        if (typeMapping.PELROBEXType.EntityType == TableID.Attachments)
        {
            return typeMapping.ReqIFType.DisplayName;
        }

        // PELROBEXType is read without a null check, so this section expects a resolved target
        // type.
        return $"ReqIF {typeMapping.ReqIFType.DisplayName} to {PELROBEXDotNetCore.Resources.PELROBEXProductName} {typeMapping.PELROBEXType.TypeDisplayName}";
    }

    private string BuildItemCount(uint count)
    {
        // For example, a count of 1 gives "1 item will be imported" and 0 gives "0 items will be
        // imported".
        return $"{count} {(count == 1 ? "item" : "items")} will be imported";
    }

    private List<CTTReqIFValidationReportMappedFieldModel> BuildMappedFields(IReadOnlyList<CTTReqIFFieldMapping> fieldMappings, System.StringComparer comparer)
    {
        return new List<CTTReqIFValidationReportMappedFieldModel>(
            fieldMappings
            .Where(mapping => IsMappedField(mapping))
            .Select(mapping => new CTTReqIFValidationReportMappedFieldModel(mapping, comparer))
            .OrderBy(model => model.ReqIfField, comparer));
    }

    private List<string> BuildUnmappedFields(IReadOnlyList<CTTReqIFFieldMapping> fieldMappings, System.StringComparer comparer)
    {
        return new List<string>(
            fieldMappings
            .Where(mapping => IsUnmappedField(mapping))
            .Select(mapping => mapping.ReqIFAttribute.DisplayName)
            .OrderBy(name => name, comparer));
    }

    private bool IsMappedField(CTTReqIFFieldMapping mapping)
    {
        // Together with IsUnmappedField, this puts every field that is not a special document type
        // mapping into exactly one of the two lists, by whether the user tried to map it.
        return mapping.DidUserAttemptToMap() && !mapping.IsSpecialDocumentTypeMapping();
    }

    private bool IsUnmappedField(CTTReqIFFieldMapping mapping)
    {
        return !mapping.DidUserAttemptToMap() && !mapping.IsSpecialDocumentTypeMapping();
    }
}
