/*
 * One end of a parent-child link: an item id and its kind.
 */
namespace BelveNor.JsonTypes.RPC.Links
{
	public class LinkedItem
	{
		public uint itemID { get; set; }

		public ItemType itemType { get; set; }
	}
}
