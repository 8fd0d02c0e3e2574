namespace PELROBEXDotNetCore.Fields;

/// <summary>
/// A field of an item table. Each kind answers a visitor with its own Visit overload.
/// </summary>
public abstract class CTTFieldDefinition
{
    protected CTTFieldDefinition(CTTCompositeFieldIdentifier id, CTTFieldCode fieldCode, string label, string longName, bool isCustom,
        bool isNotDisplayable, bool isEditable)
    {
        FieldID = id;
        FieldCode = fieldCode;
        Label = label;
        LongName = longName;
        IsCustom = isCustom;
        IsNotDisplayable = isNotDisplayable;
        IsEditable = isEditable;
    }

    public CTTCompositeFieldIdentifier FieldID { get; }

    public CTTFieldCode FieldCode { get; }

    public string Label { get; }

    public string LongName { get; }

    public bool IsCustom { get; }

    public bool IsNotDisplayable { get; }

    public bool IsEditable { get; }

    /// <summary>
    /// The item table that owns the field.
    /// </summary>
    public TableID OwningEntityType => FieldID.EntityType;

    public abstract CTTFieldTypeName GetFieldTypeName();

    public abstract TRETURN Accept<TRETURN>(ITTFieldDefinitionVisitor<TRETURN> visitor);
}
