/*
 * Describes a field whose values come from one menu, named by MenuID, and whether several items
 * may be picked; the user/customer menu kind derives from it.
 */
using PELROBEXDotNetCore.Constants;

namespace PELROBEXDotNetCore.Fields;

/// <summary>
/// A field whose values are the items of one menu.
/// </summary>
public class CTTFieldDefinitionMenu : CTTFieldDefinition
{
    private static readonly CTTFieldTypeName MenuTypeName = new CTTFieldTypeName("menu", "Menu");
    private static readonly CTTFieldTypeName MultiSelectTypeName = new CTTFieldTypeName("multi-select menu", "Multi-select menu");

    public CTTFieldDefinitionMenu(CTTCompositeFieldIdentifier id, CTTFieldCode fieldCode, string label, string longName, bool isCustom,
        bool isNotDisplayable, bool isEditable, RecordID menuID, bool multiSelectEnabled)
        : base(id, fieldCode, label, longName, isCustom, isNotDisplayable, isEditable)
    {
        MenuID = menuID;
        MultiSelectEnabled = multiSelectEnabled;
    }

    /// <summary>
    /// The ID to pass to CTTMenuLookup.GetMenuByID; its items are then matched by name through
    /// GetMenuItem.
    /// </summary>
    public RecordID MenuID { get; }

    public bool MultiSelectEnabled { get; }

    /// <summary>
    /// MultiSelectEnabled true gives "multi-select menu", false gives "menu".
    /// </summary>
    public override CTTFieldTypeName GetFieldTypeName() => MultiSelectEnabled ? MultiSelectTypeName : MenuTypeName;

    public override TRETURN Accept<TRETURN>(ITTFieldDefinitionVisitor<TRETURN> visitor) => visitor.Visit(this);
}
