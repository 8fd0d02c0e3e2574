/*
 * A link sent to CreateLinksAsync. CTTRPCAggregateLinkResults sets its id from the created links.
 */
using BelveNor.JsonTypes.RPC.Base;

namespace BelveNor.JsonTypes.RPC.Links
{
	public class Link
	{
		public uint? id { get; set; }

		public LinkType type { get; set; }

		public LinkDefinitionStub linkDefinition { get; set; }

		public string comment { get; set; }
	}
}
