/*
 * Answers view and edit questions for fields from restriction pairs that AddFieldSecurities loads,
 * once per subtype or with a null subtype for the general entries. Every key is the normalized
 * table, the field ID and the subtype, so one field can hold one entry per subtype. Per-subtype
 * checks resolve one CTTFieldSecurity and ask it for the mode's restriction, while the AnySubtype
 * checks compare the most restrictive value over all entries of the field.
 */
using PELROBEXDotNetCore.Constants;
using PELROBEXDotNetCore.Fields;

namespace PELROBEXDotNetCore.Security;

/// <summary>
/// Field restrictions from general entries (null subtype) and per-subtype entries. A subtype
/// without an entry of its own falls back to the general entry; a field without any entry is
/// ReadWrite.
/// </summary>
public class CTTFieldSecurityLookup : ITTFieldSecurityLookup
{
    /// <summary>
    /// Shared answer for fields with no entry at all: ReadWrite when adding and when editing.
    /// </summary>
    private static readonly CTTFieldSecurity Unrestricted = new CTTFieldSecurity(CTTFieldSecurityRestriction.ReadWrite,
        CTTFieldSecurityRestriction.ReadWrite);

    private readonly Dictionary<(TableID, int, RecordID), CTTFieldSecurity> securities = new();

    public void AddFieldSecurities(IEnumerable<CTTJsonFieldSecurity> list, RecordID subtypeID)
    {
        foreach (var item in list)
        {
            // Indexer assignment, so a repeated table, field and subtype keeps the last pair;
            // Normalize matches what every lookup applies.
            securities[(CTTFieldTables.Normalize(item.entityType), item.fieldID, subtypeID)] =
                new CTTFieldSecurity(item.addRestriction, item.editRestriction);
        }
    }

    public bool CanUserViewFieldAnySubtype(CTTFieldSecurityMode securityMode, CTTCompositeFieldIdentifier fieldIdentifier) =>
        GetLowestRestrictionOverSubtypes(securityMode, fieldIdentifier) != CTTFieldSecurityRestriction.Hidden;

    public bool CanUserEditFieldAnySubtype(CTTFieldSecurityMode securityMode, CTTCompositeFieldIdentifier fieldIdentifier) =>
        GetLowestRestrictionOverSubtypes(securityMode, fieldIdentifier) == CTTFieldSecurityRestriction.ReadWrite;

    public bool CanUserViewField(CTTFieldSecurityMode securityMode, CTTCompositeFieldIdentifier fieldIdentifier, RecordID subType = null) =>
        GetRestriction(securityMode, fieldIdentifier, subType) != CTTFieldSecurityRestriction.Hidden;

    public bool CanUserEditField(CTTFieldSecurityMode securityMode, CTTCompositeFieldIdentifier fieldIdentifier, RecordID subType = null) =>
        GetRestriction(securityMode, fieldIdentifier, subType) == CTTFieldSecurityRestriction.ReadWrite;

    public CTTFieldSecurity GetFieldSecurity(CTTCompositeFieldIdentifier fieldIdentifier, RecordID subType = null) =>
        GetFieldSecurity(fieldIdentifier.EntityType, fieldIdentifier.Id, subType);

    public CTTFieldSecurity GetFieldSecurity(TableID entityType, int fieldID, RecordID subType = null)
    {
        var table = CTTFieldTables.Normalize(entityType);
        // A null subtype skips straight to the general entry.
        if (subType != null && securities.TryGetValue((table, fieldID, subType), out var security))
        {
            return security;
        }
        // Example: with entries for field 5 under null and under subtype A, subtype A gets its own
        // pair, subtype B the general one, and field 6 gets Unrestricted.
        return securities.TryGetValue((table, fieldID, null), out security) ? security : Unrestricted;
    }

    public CTTFieldSecurityRestriction GetRestriction(CTTFieldSecurityMode securityMode, CTTCompositeFieldIdentifier fieldIdentifier,
        RecordID subType = null) =>
        GetFieldSecurity(fieldIdentifier, subType).GetRestriction(securityMode);

    /// <summary>
    /// The most restrictive value over the general entry and every subtype entry of the field.
    /// </summary>
    public CTTFieldSecurityRestriction GetLowestRestrictionOverSubtypes(CTTFieldSecurityMode securityMode,
        CTTCompositeFieldIdentifier fieldIdentifier)
    {
        var table = CTTFieldTables.Normalize(fieldIdentifier.EntityType);
        // DefaultIfEmpty keeps Max from throwing on a field without entries and gives ReadWrite,
        // as Unrestricted does; each call scans every entry.
        return securities.Where(x => x.Key.Item1 == table && x.Key.Item2 == fieldIdentifier.Id)
            .Select(x => x.Value.GetRestriction(securityMode))
            .DefaultIfEmpty(CTTFieldSecurityRestriction.ReadWrite)
            .Max();
    }
}
