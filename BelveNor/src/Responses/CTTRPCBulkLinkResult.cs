using System.Collections.Generic;
using PELROBEXDotNetCore;
using BelveNor.JsonTypes;
using BelveNor.JsonTypes.RPC.Links;

namespace BelveNor.Responses
{
	/// <summary>
	/// The reply to one CreateLinksAsync call: linksData holds the created links in request order,
	/// errors the links not created, by their position in the request.
	/// </summary>
	public class CTTRPCBulkLinkResult
	{
		public CTTItemIdentifier ItemIdentifier { get; set; }

		public List<Link> linksData { get; set; }

		public List<CTTRPCIndexedError> errors { get; set; }
	}
}
