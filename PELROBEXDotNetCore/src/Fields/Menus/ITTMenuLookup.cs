/*
 * Read-only access to menus: the whole list, one menu by record ID, or one item by menu ID and
 * item name.
 */
using PELROBEXDotNetCore.Constants;
using System.Collections.Generic;

namespace PELROBEXDotNetCore.Fields.Menus;

public interface ITTMenuLookup
{
    IReadOnlyList<CTTMenu> Menus { get; }
    CTTMenu GetMenuByID(RecordID menuID);
    CTTMenuItem GetMenuItem(RecordID menuID, string menuItemName);
}
