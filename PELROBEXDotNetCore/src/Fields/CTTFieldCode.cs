namespace PELROBEXDotNetCore.Fields;

/// <summary>
/// The code of a field, e.g. "RQSUM". Codes compare without regard to case.
/// </summary>
public sealed class CTTFieldCode : IEquatable<CTTFieldCode>
{
    public CTTFieldCode(string code)
    {
        Code = code;
    }

    public string Code { get; }

    /// <summary>
    /// The code without the '%' delimiters that surround it in label references.
    /// </summary>
    public string FieldCodeWithoutDelimiters => Code?.Trim('%');

    public static implicit operator CTTFieldCode(string code) => code == null ? null : new CTTFieldCode(code);

    public static implicit operator string(CTTFieldCode fieldCode) => fieldCode?.Code;

    public bool Equals(CTTFieldCode other) => other is not null && string.Equals(Code, other.Code, StringComparison.OrdinalIgnoreCase);

    public override bool Equals(object obj) => Equals(obj as CTTFieldCode);

    public override int GetHashCode() => Code == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(Code);

    public override string ToString() => Code;
}
