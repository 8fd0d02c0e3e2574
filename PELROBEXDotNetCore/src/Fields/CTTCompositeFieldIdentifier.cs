namespace PELROBEXDotNetCore.Fields;

/// <summary>
/// Identifies a field by its table and field ID. Pseudo-fields have negative IDs. The name takes
/// no part in equality, so an identifier rebuilt without a name still matches.
/// </summary>
public sealed class CTTCompositeFieldIdentifier : IEquatable<CTTCompositeFieldIdentifier>
{
    public CTTCompositeFieldIdentifier(TableID entityType, int fieldID, string fieldName = null)
    {
        EntityType = entityType;
        Id = fieldID;
        Name = fieldName;
    }

    public TableID EntityType { get; }

    public int Id { get; }

    public string Name { get; }

    public static bool operator ==(CTTCompositeFieldIdentifier left, CTTCompositeFieldIdentifier right) => Equals(left, right);

    public static bool operator !=(CTTCompositeFieldIdentifier left, CTTCompositeFieldIdentifier right) => !Equals(left, right);

    public bool Equals(CTTCompositeFieldIdentifier other) => other is not null && other.EntityType == EntityType && other.Id == Id;

    public override bool Equals(object obj) => Equals(obj as CTTCompositeFieldIdentifier);

    public override int GetHashCode() => HashCode.Combine(EntityType, Id);

    public override string ToString() => $"{EntityType}:{Id}" + (Name == null ? "" : $" ({Name})");
}
