/*
 * Describes a yes/no field that keeps only the base data and differs from other kinds by its type
 * name and Visit overload.
 */
namespace PELROBEXDotNetCore.Fields;

public class CTTFieldDefinitionBoolean : CTTFieldDefinition
{
    /// <summary>
    /// Shared by every Boolean field, so each call returns the same object.
    /// </summary>
    private static readonly CTTFieldTypeName TypeName = new CTTFieldTypeName("boolean", "Boolean");

    public CTTFieldDefinitionBoolean(CTTCompositeFieldIdentifier id, CTTFieldCode fieldCode, string label, string longName, bool isCustom,
        bool isNotDisplayable, bool isEditable)
        : base(id, fieldCode, label, longName, isCustom, isNotDisplayable, isEditable)
    {
    }

    public override CTTFieldTypeName GetFieldTypeName() => TypeName;

    public override TRETURN Accept<TRETURN>(ITTFieldDefinitionVisitor<TRETURN> visitor) => visitor.Visit(this);
}
