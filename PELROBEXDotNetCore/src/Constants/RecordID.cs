namespace PELROBEXDotNetCore.Constants;

/// <summary>
/// The record ID of an item on the server. A reference type, so null stands for "none" or "the
/// general entry"; a null RecordID converts to 0, the same value as TypeConstants.ANY_ITEM.
/// </summary>
public sealed class RecordID : IEquatable<RecordID>
{
    public RecordID(uint value)
    {
        Value = value;
    }

    public uint Value { get; }

    /// <summary>
    /// 0 means not created or any item; uint.MaxValue marks an item that is not built yet.
    /// </summary>
    public bool IsValidRecordID() => Value != 0 && Value != uint.MaxValue;

    public static implicit operator RecordID(uint value) => new RecordID(value);

    public static explicit operator uint(RecordID recordID) => recordID?.Value ?? 0;

    public static bool operator ==(RecordID left, RecordID right) => Equals(left, right);

    public static bool operator !=(RecordID left, RecordID right) => !Equals(left, right);

    public bool Equals(RecordID other) => other is not null && other.Value == Value;

    public override bool Equals(object obj) => Equals(obj as RecordID);

    public override int GetHashCode() => Value.GetHashCode();

    public override string ToString() => Value.ToString();
}
