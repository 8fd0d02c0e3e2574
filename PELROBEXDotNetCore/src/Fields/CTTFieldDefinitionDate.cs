/*
 * Describes a date field that may or may not carry a time of day; that one flag decides which of
 * two shared type names it reports.
 */
namespace PELROBEXDotNetCore.Fields;

public class CTTFieldDefinitionDate : CTTFieldDefinition
{
    private static readonly CTTFieldTypeName DateTypeName = new CTTFieldTypeName("date", "Date");
    private static readonly CTTFieldTypeName DateTimeTypeName = new CTTFieldTypeName("date/time", "Date/time");

    public CTTFieldDefinitionDate(CTTCompositeFieldIdentifier id, CTTFieldCode fieldCode, string label, string longName, bool isCustom,
        bool isNotDisplayable, bool isEditable, bool includeTime)
        : base(id, fieldCode, label, longName, isCustom, isNotDisplayable, isEditable)
    {
        IncludeTime = includeTime;
    }

    /// <summary>
    /// False when the field holds a date only, so a time of day is dropped.
    /// </summary>
    public bool IncludeTime { get; }

    /// <summary>
    /// A field built with includeTime true reports "date/time", otherwise "date".
    /// </summary>
    public override CTTFieldTypeName GetFieldTypeName() => IncludeTime ? DateTimeTypeName : DateTypeName;

    /// <summary>
    /// Date fields of both flavours reach the same Visit overload.
    /// </summary>
    public override TRETURN Accept<TRETURN>(ITTFieldDefinitionVisitor<TRETURN> visitor) => visitor.Visit(this);
}
