/*
 * Describes a menu field of users and customers; being a menu subclass it keeps MenuID and
 * MultiSelectEnabled, and the lookup's IncludeUserCustomer switch drops it.
 */
using PELROBEXDotNetCore.Constants;

namespace PELROBEXDotNetCore.Fields;

/// <summary>
/// A menu of users and customers.
/// </summary>
public class CTTFieldDefinitionUserCustomerMenu : CTTFieldDefinitionMenu
{
    private static readonly CTTFieldTypeName TypeName = new CTTFieldTypeName("user/customer menu", "User/customer menu");

    public CTTFieldDefinitionUserCustomerMenu(CTTCompositeFieldIdentifier id, CTTFieldCode fieldCode, string label, string longName,
        bool isCustom, bool isNotDisplayable, bool isEditable, RecordID menuID, bool multiSelectEnabled)
        : base(id, fieldCode, label, longName, isCustom, isNotDisplayable, isEditable, menuID, multiSelectEnabled)
    {
    }

    /// <summary>
    /// Reports one type name whether or not multi-select is enabled.
    /// </summary>
    public override CTTFieldTypeName GetFieldTypeName() => TypeName;

    /// <summary>
    /// The inherited Accept would reach the plain menu overload.
    /// </summary>
    public override TRETURN Accept<TRETURN>(ITTFieldDefinitionVisitor<TRETURN> visitor) => visitor.Visit(this);
}
