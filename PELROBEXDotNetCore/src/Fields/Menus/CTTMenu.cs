using PELROBEXDotNetCore.Constants;

namespace PELROBEXDotNetCore.Fields.Menus;

public class CTTMenu
{
    public CTTMenu(RecordID id, string name, IEnumerable<CTTMenuItem> items)
    {
        Id = id;
        Name = name;
        MenuItems = items?.ToList() ?? new List<CTTMenuItem>();
    }

    public RecordID Id { get; }

    public string Name { get; }

    /// <summary>
    /// Empty when the menu was fetched without its items.
    /// </summary>
    public IReadOnlyList<CTTMenuItem> MenuItems { get; }
}
