/*
 * A menu field value that holds one menu item in menuItem.
 */
namespace BelveNor.JsonTypes.RPC.Fields
{
	public class MenuItemField : Field
	{
		public MenuItemValue menuItem { get; set; }
	}
}
