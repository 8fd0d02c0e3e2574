/*
 * The parent item and the child items of a parent-child link.
 */
using System.Collections.Generic;

namespace BelveNor.JsonTypes.RPC.Links
{
	public class ParentChildLinkedItems
	{
		public LinkedItem parent { get; set; }

		public List<LinkedItem> children { get; set; }
	}
}
