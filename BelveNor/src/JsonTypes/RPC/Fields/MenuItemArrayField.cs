/*
 * A menu field value that holds several menu items in menuItemArray.
 */
namespace BelveNor.JsonTypes.RPC.Fields
{
	public class MenuItemArrayField : Field
	{
		public System.Collections.Generic.List<MenuItemValue> menuItemArray { get; set; }
	}
}
