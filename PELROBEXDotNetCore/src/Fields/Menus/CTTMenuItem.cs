using PELROBEXDotNetCore.Constants;

namespace PELROBEXDotNetCore.Fields.Menus;

/// <summary>
/// One item of a menu. An ID of uint.MaxValue marks an item not yet created on the server.
/// </summary>
public class CTTMenuItem
{
    public CTTMenuItem(RecordID id, string name)
    {
        Id = id;
        Name = name;
    }

    public RecordID Id { get; }

    public string Name { get; }
}
