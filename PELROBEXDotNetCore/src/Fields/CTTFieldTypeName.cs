namespace PELROBEXDotNetCore.Fields;

/// <summary>
/// The name of a field's kind as shown to users, in lower and upper case.
/// </summary>
public sealed class CTTFieldTypeName
{
    public CTTFieldTypeName(string lowercaseName, string uppercaseName)
    {
        LowercaseName = lowercaseName;
        UppercaseName = uppercaseName;
    }

    public string LowercaseName { get; }

    public string UppercaseName { get; }

    public override string ToString() => LowercaseName;
}
