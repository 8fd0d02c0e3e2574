/*
 * Finds a peer link definition by name or by record ID, and returns every parent-child link
 * definition as a read-only collection.
 */
using PELROBEXDotNetCore.Constants;
using System.Collections.Generic;

namespace PELROBEXDotNetCore.Links;

public interface ITTLinkDefinitionLookup
{
    CTTPeerLinkDefinition GetLinkDefinition(string name);
    CTTPeerLinkDefinition GetLinkDefinition(RecordID recordID);
    IReadOnlyCollection<CTTParentChildLinkDefinition> GetParentChildLinks();
}
