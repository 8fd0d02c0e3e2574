/*
 * Answers field definition queries from a list copied at construction, matching within one table
 * after link tables are folded together. Each lookup scans that list in order and returns the
 * first hit, so with duplicates the earlier definition wins; GetFieldDefinitions returns a new
 * filtered list.
 */
namespace PELROBEXDotNetCore.Fields;

/// <summary>
/// Finds field definitions within a table by code (ignoring case), by label or long name (ignoring
/// case), or by identifier. A lookup that finds nothing returns null.
/// </summary>
public class CTTFieldDefinitionLookup : ITTFieldDefinitionLookup
{
    private readonly List<CTTFieldDefinition> definitions;

    public CTTFieldDefinitionLookup(IEnumerable<CTTFieldDefinition> definitions)
    {
        this.definitions = definitions.ToList();
    }

    /// <summary>
    /// A null code matches nothing, since Equals on a non-null code returns false for null.
    /// </summary>
    public CTTFieldDefinition GetFieldDefinition(TableID entityType, CTTFieldCode fieldCode) =>
        InTable(entityType).FirstOrDefault(x => x.FieldCode != null && x.FieldCode.Equals(fieldCode));

    public CTTFieldDefinition GetFieldDefinition(TableID entityType, string fieldCode) =>
        GetFieldDefinition(entityType, (CTTFieldCode)fieldCode);

    /// <summary>
    /// Labels are tried across the whole table before any long name, so a later field labelled
    /// "Status" beats an earlier one whose long name is "Status".
    /// </summary>
    public CTTFieldDefinition GetFieldDefinitionByName(TableID entityType, string fieldName) =>
        InTable(entityType).FirstOrDefault(x => string.Equals(x.Label, fieldName, StringComparison.OrdinalIgnoreCase)) ??
        InTable(entityType).FirstOrDefault(x => string.Equals(x.LongName, fieldName, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// A code match wins over a name match.
    /// </summary>
    public CTTFieldDefinition GetFieldDefinitionByCodeOrName(TableID entityType, string fieldNameOrCode) =>
        GetFieldDefinition(entityType, fieldNameOrCode) ?? GetFieldDefinitionByName(entityType, fieldNameOrCode);

    /// <summary>
    /// Only the numeric ID is compared after normalizing, so an identifier under Links finds a
    /// definition stored under ReqIFLinkFields.
    /// </summary>
    public CTTFieldDefinition GetFieldDefinition(CTTCompositeFieldIdentifier fieldIdentifier) =>
        fieldIdentifier == null ? null : InTable(fieldIdentifier.EntityType).FirstOrDefault(x => x.FieldID.Id == fieldIdentifier.Id);

    public IEnumerable<CTTFieldDefinition> GetFieldDefinitions(CTTFieldDefinitionFilter fieldFilter) =>
        InTable(fieldFilter.EntityType)
            .Where(x => fieldFilter.IncludeReadonly || x.IsEditable)
            .Where(x => fieldFilter.IncludeUserCustomer || x is not CTTFieldDefinitionUserCustomerMenu)
            .ToList();

    private IEnumerable<CTTFieldDefinition> InTable(TableID entityType)
    {
        var table = CTTFieldTables.Normalize(entityType);
        return definitions.Where(x => CTTFieldTables.Normalize(x.FieldID.EntityType) == table);
    }
}
