using PELROBEXDotNetCore;
using BelveNor.JsonTypes.RPC.Links;
using BelveNor.Responses;
using BelveNor.Utility;
using ReqIFExchange.ReqIF;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ReqIFExchange.RPC {
	/// <summary>
	/// Creates links in the PELROBEX Server.
	/// </summary>
	public class CTTReqIFCreateLinks : CTTReqIFAbstractParallelRequest<KeyValuePair<CTTItemIdentifier, List<Link>>, CTTRPCBulkLinkResult> {

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="comms">Communication interface with the PELROBEX Server.</param>
		/// <param name="progressEmitter">Object used to emit progress.</param>
		public CTTReqIFCreateLinks(CTTReqIFComms comms, CTTRPCAsyncItemProgressEmitter progressEmitter = null) : base(comms, progressEmitter) { }

		/// <summary>
		/// Create the links in PELROBEX Server.
		/// </summary>
		/// <param name="identifierParam">The key may include child linktypes. Include child linktypes when creating the links in the PELROBEX Server.</param>
		/// <returns>BulkLinkResult</returns>
		public override async Task<CTTRPCBulkLinkResult> RunAsync(KeyValuePair<CTTItemIdentifier, List<Link>> identifierParam) {
			// The key names the source item and the value carries the links to create from it, so
			// one call covers every link of that item.
			CTTRPCBulkLinkResult bulkLinkResult = await Comms.RPCComms.CreateLinksAsync(identifierParam.Key, identifierParam.Value);

			if (null != ProgressEmitter) {
				// Progress advances by the number of links the server reported, and by zero when
				// the result or its link data is null.
				ProgressEmitter.EmitStatus((uint)(bulkLinkResult?.linksData?.Count ?? 0));
			}
			return bulkLinkResult;
		}
	}
}
