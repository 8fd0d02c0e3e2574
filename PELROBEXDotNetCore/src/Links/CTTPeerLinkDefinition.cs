using PELROBEXDotNetCore.Constants;

namespace PELROBEXDotNetCore.Links;

/// <summary>
/// A link definition, the base of all kinds; its identifier is the definition's type identifier.
/// </summary>
public class CTTPeerLinkDefinition
{
    /// <summary>
    /// The kinds of item a link definition can link.
    /// </summary>
    [Flags]
    public enum LinkableTypes
    {
        None = 0,
        Requirements = 1,
        RequirementDocuments = 2
    }

    private readonly LinkableTypes types;

    public CTTPeerLinkDefinition(RecordID id, string name, string description, LinkableTypes types)
    {
        Name = name;
        Description = description;
        this.types = types;
        Identifier = new CTTTypeIdentifier(TableID.LinkDefinition, id, name);
    }

    public string Name { get; }

    public string Description { get; }

    public CTTTypeIdentifier Identifier { get; }

    /// <summary>
    /// True when every kind in the argument can be linked.
    /// </summary>
    public bool SupportsType(LinkableTypes types) => (this.types & types) == types;
}
