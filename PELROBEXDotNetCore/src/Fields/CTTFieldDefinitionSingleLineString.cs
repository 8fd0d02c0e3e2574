/*
 * Describes a single-line text field and is the base of the integer and real-number kinds, which
 * share its MaxLength.
 */
namespace PELROBEXDotNetCore.Fields;

public class CTTFieldDefinitionSingleLineString : CTTFieldDefinition
{
    private static readonly CTTFieldTypeName TypeName = new CTTFieldTypeName("single-line text", "Single-line text");

    public CTTFieldDefinitionSingleLineString(CTTCompositeFieldIdentifier id, CTTFieldCode fieldCode, string label, string longName, bool isCustom,
        bool isNotDisplayable, bool isEditable)
        : base(id, fieldCode, label, longName, isCustom, isNotDisplayable, isEditable)
    {
    }

    /// <summary>
    /// The only settable member; it stays 0 until a caller assigns it.
    /// </summary>
    public int MaxLength { get; set; }

    public override CTTFieldTypeName GetFieldTypeName() => TypeName;

    public override TRETURN Accept<TRETURN>(ITTFieldDefinitionVisitor<TRETURN> visitor) => visitor.Visit(this);
}
