/*
 * A link that also carries one parent and its child items.
 */
namespace BelveNor.JsonTypes.RPC.Links
{
	public class ParentChildLink : Link
	{
		public ParentChildLinkedItems parentChildren { get; set; }
	}
}
