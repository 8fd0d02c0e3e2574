namespace PELROBEXDotNetCore.Fields;

/// <summary>
/// Selects the field definitions of one table; read-only fields and user/customer menus are kept
/// unless switched off.
/// </summary>
public class CTTFieldDefinitionFilter
{
    public CTTFieldDefinitionFilter(TableID entityType)
    {
        EntityType = entityType;
    }

    public TableID EntityType { get; }

    public bool IncludeReadonly { get; set; } = true;

    public bool IncludeUserCustomer { get; set; } = true;
}
