using PELROBEXDotNetCore.Constants;

namespace PELROBEXDotNetCore.Links;

/// <summary>
/// Finds link definitions of both kinds by name (ignoring case) or record ID; null when not found.
/// </summary>
public class CTTLinkDefinitionLookup : ITTLinkDefinitionLookup
{
    private readonly List<CTTPeerLinkDefinition> definitions;

    public CTTLinkDefinitionLookup(IEnumerable<CTTPeerLinkDefinition> definitions)
    {
        this.definitions = definitions.ToList();
    }

    public CTTPeerLinkDefinition GetLinkDefinition(string name) =>
        definitions.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));

    public CTTPeerLinkDefinition GetLinkDefinition(RecordID recordID) => definitions.FirstOrDefault(x => x.Identifier.SubtypeID == recordID);

    public IReadOnlyCollection<CTTParentChildLinkDefinition> GetParentChildLinks() => definitions.OfType<CTTParentChildLinkDefinition>().ToList();
}
