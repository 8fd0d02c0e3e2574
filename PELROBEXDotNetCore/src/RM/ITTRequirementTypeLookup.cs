/*
 * Finds a requirement type by name or by type identifier, and lists all of them read-only.
 */
using System.Collections.Generic;

namespace PELROBEXDotNetCore.RM;

public interface ITTRequirementTypeLookup
{
    CTTRequirementType GetRequirementTypeByName(string name);
    CTTRequirementType GetRequirementTypeByIdentifier(CTTTypeIdentifier typeIdentifier);
    IReadOnlyCollection<CTTRequirementType> GetRequirementTypes();
}
