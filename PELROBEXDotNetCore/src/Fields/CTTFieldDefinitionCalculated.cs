/*
 * Describes a calculated field with only the base data; its type name and the Visit overload it
 * reaches set it apart.
 */
namespace PELROBEXDotNetCore.Fields;

public class CTTFieldDefinitionCalculated : CTTFieldDefinition
{
    private static readonly CTTFieldTypeName TypeName = new CTTFieldTypeName("calculated", "Calculated");

    public CTTFieldDefinitionCalculated(CTTCompositeFieldIdentifier id, CTTFieldCode fieldCode, string label, string longName, bool isCustom,
        bool isNotDisplayable, bool isEditable)
        : base(id, fieldCode, label, longName, isCustom, isNotDisplayable, isEditable)
    {
    }

    public override CTTFieldTypeName GetFieldTypeName() => TypeName;

    /// <summary>
    /// The static type of this picks the Calculated overload of Visit.
    /// </summary>
    public override TRETURN Accept<TRETURN>(ITTFieldDefinitionVisitor<TRETURN> visitor) => visitor.Visit(this);
}
