using PELROBEXDotNetCore.Constants;

namespace PELROBEXDotNetCore;

/// <summary>
/// Identifies one item by its item table and record ID; equal identifiers are the same item.
/// </summary>
public sealed class CTTItemIdentifier : IEquatable<CTTItemIdentifier>
{
    /// <summary>
    /// The type is all items of the given table.
    /// </summary>
    public CTTItemIdentifier(TableID entityType, RecordID recordID)
        : this(new CTTTypeIdentifier(entityType, TypeConstants.ANY_ITEM), entityType, recordID)
    {
    }

    /// <summary>
    /// The item table is the one the type's items live in: requirements for a requirement type,
    /// links for a link definition.
    /// </summary>
    public CTTItemIdentifier(CTTTypeIdentifier typeIdentifier, RecordID recordID)
        : this(typeIdentifier, GetItemTable(typeIdentifier.EntityType), recordID)
    {
    }

    private CTTItemIdentifier(CTTTypeIdentifier typeIdentifier, TableID entityType, RecordID recordID)
    {
        TypeIdentifier = typeIdentifier;
        EntityType = entityType;
        RecordID = recordID;
    }

    public TableID EntityType { get; }

    public RecordID RecordID { get; }

    public CTTTypeIdentifier TypeIdentifier { get; }

    private static TableID GetItemTable(TableID typeTable) => typeTable switch
    {
        TableID.Subtypes => TableID.Requirements,
        TableID.LinkDefinition => TableID.Links,
        _ => typeTable
    };

    public bool Equals(CTTItemIdentifier other) => other is not null && other.EntityType == EntityType && other.RecordID == RecordID;

    public override bool Equals(object obj) => Equals(obj as CTTItemIdentifier);

    public override int GetHashCode() => HashCode.Combine(EntityType, RecordID);

    public override string ToString() => $"{EntityType}:{RecordID}";
}
