/*
 * Answers requirement-type queries from a list fixed at construction, comparing names
 * case-insensitively and identifiers through CTTTypeIdentifier.Equals.
 */
namespace PELROBEXDotNetCore.RM;

/// <summary>
/// Finds requirement types by name (ignoring case) or identifier; null when not found.
/// </summary>
public class CTTRequirementTypeLookup : ITTRequirementTypeLookup
{
    private readonly List<CTTRequirementType> requirementTypes;

    public CTTRequirementTypeLookup(IEnumerable<CTTRequirementType> requirementTypes)
    {
        this.requirementTypes = requirementTypes.ToList();
    }

    public CTTRequirementType GetRequirementTypeByName(string name) =>
        requirementTypes.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));

    public CTTRequirementType GetRequirementTypeByIdentifier(CTTTypeIdentifier typeIdentifier) =>
        requirementTypes.FirstOrDefault(x => x.Identifier.Equals(typeIdentifier));

    /// <summary>
    /// Returns the list built in the constructor, not a copy, in the order the types were given.
    /// </summary>
    public IReadOnlyCollection<CTTRequirementType> GetRequirementTypes() => requirementTypes;
}
