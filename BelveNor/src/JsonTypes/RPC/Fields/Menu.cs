/*
 * A menu reply with id, name and items. ToBusinessObject treats null items as empty.
 */
using System.Collections.Generic;

namespace BelveNor.JsonTypes.RPC.Fields
{
	public class Menu
	{
		public uint id { get; set; }

		public string name { get; set; }

		public List<MenuItem> items { get; set; }
	}
}
