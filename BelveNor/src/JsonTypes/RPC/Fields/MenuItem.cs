using PELROBEXDotNetCore.Fields.Menus;

namespace BelveNor.JsonTypes.RPC.Fields
{
	public class MenuItem
	{
		public uint? id { get; set; }

		public string label { get; set; }

		public MenuItem()
		{
		}

		/// <summary>
		/// An item not yet created (invalid id) is sent by label only.
		/// </summary>
		public MenuItem(CTTMenuItem menuItem)
		{
			label = menuItem.Name;
			if (menuItem.Id.IsValidRecordID())
			{
				id = (uint)menuItem.Id;
			}
		}
	}
}
