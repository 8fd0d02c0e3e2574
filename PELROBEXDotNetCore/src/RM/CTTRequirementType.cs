/*
 * Holds a requirement type's name and its Subtypes-table identifier built from record ID and name.
 */
using PELROBEXDotNetCore.Constants;

namespace PELROBEXDotNetCore.RM;

public class CTTRequirementType
{
    public CTTRequirementType(RecordID id, string name)
    {
        Name = name;
        Identifier = new CTTTypeIdentifier(TableID.Subtypes, id, name);
    }

    public string Name { get; }

    public CTTTypeIdentifier Identifier { get; }
}
