using PELROBEXDotNetCore.Constants;

namespace PELROBEXDotNetCore.Fields.Menus;

/// <summary>
/// Finds menus by ID and their items by name (ignoring case); null when not found.
/// </summary>
public class CTTMenuLookup : ITTMenuLookup
{
    public CTTMenuLookup(IEnumerable<CTTMenu> menus)
    {
        Menus = menus.ToList();
    }

    public IReadOnlyList<CTTMenu> Menus { get; }

    public CTTMenu GetMenuByID(RecordID menuID) => Menus.FirstOrDefault(x => x.Id == menuID);

    public CTTMenuItem GetMenuItem(RecordID menuID, string menuItemName) =>
        GetMenuByID(menuID)?.MenuItems.FirstOrDefault(x => string.Equals(x.Name, menuItemName, StringComparison.OrdinalIgnoreCase));
}
