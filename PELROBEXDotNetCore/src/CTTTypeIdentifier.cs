using PELROBEXDotNetCore.Constants;

namespace PELROBEXDotNetCore;

/// <summary>
/// Identifies an item type: a requirement type, a link definition, or all items of a table. Two
/// identifiers are equal when table and subtype match; the display name takes no part.
/// </summary>
public sealed class CTTTypeIdentifier : IEquatable<CTTTypeIdentifier>
{
    /// <summary>
    /// A null subtype is stored as TypeConstants.ANY_ITEM.
    /// </summary>
    public CTTTypeIdentifier(TableID entityType, RecordID subtypeID, string typeDisplayName = null)
    {
        EntityType = entityType;
        SubtypeID = subtypeID ?? TypeConstants.ANY_ITEM;
        TypeDisplayName = typeDisplayName;
    }

    public TableID EntityType { get; }

    public RecordID SubtypeID { get; }

    public string TypeDisplayName { get; }

    public bool Equals(CTTTypeIdentifier other) => other is not null && other.EntityType == EntityType && other.SubtypeID == SubtypeID;

    public override bool Equals(object obj) => Equals(obj as CTTTypeIdentifier);

    public override int GetHashCode() => HashCode.Combine(EntityType, SubtypeID);

    public override string ToString() => $"{EntityType}:{SubtypeID}" + (TypeDisplayName == null ? "" : $" ({TypeDisplayName})");
}
