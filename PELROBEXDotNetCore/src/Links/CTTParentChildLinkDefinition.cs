/*
 * Marks a link definition as parent-child; adding no members, it is told apart only by its type.
 */
using PELROBEXDotNetCore.Constants;

namespace PELROBEXDotNetCore.Links;

public class CTTParentChildLinkDefinition : CTTPeerLinkDefinition
{
    public CTTParentChildLinkDefinition(RecordID id, string name, string description, LinkableTypes types)
        : base(id, name, description, types)
    {
    }
}
