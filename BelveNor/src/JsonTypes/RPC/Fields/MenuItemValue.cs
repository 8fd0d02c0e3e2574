namespace BelveNor.JsonTypes.RPC.Fields
{
	/// <summary>
	/// A menu field value: the id of an existing item, or only the label of an item that the
	/// server finds by label within the field's menu.
	/// </summary>
	public class MenuItemValue
	{
		public uint? id { get; set; }

		public string label { get; set; }
	}
}
