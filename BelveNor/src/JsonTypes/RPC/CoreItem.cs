using System.Collections.Generic;
using BelveNor.JsonTypes.RPC.Fields;

namespace BelveNor.JsonTypes.RPC
{
	/// <summary>
	/// Base of the items made by CreateItems; id is 0 until the server has created the item.
	/// </summary>
	public class CoreItem
	{
		public uint id { get; set; }

		public List<Field> fields { get; set; }
	}
}
