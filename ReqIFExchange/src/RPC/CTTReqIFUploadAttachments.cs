using PELROBEXDotNetCore;
using BelveNor.Utility;
using ReqIFExchange.MetaObjects;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ReqIFExchange.RPC {
	/// <summary>
	/// Sends <see cref="CTTReqIFUploadAttachments"/> requests to the PELROBEX Server.
	/// </summary>
	public class CTTReqIFUploadAttachments : CTTReqIFAbstractParallelRequest<ITTMetaCoreItem, (ITTMetaCoreItem, IList<string>)> {

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="comms">Communication interface with the PELROBEX Server.</param>
		/// <param name="progressEmitter">Object used to emit progress.</param>
		public CTTReqIFUploadAttachments(CTTReqIFComms comms, CTTRPCAsyncItemProgressEmitter progressEmitter = null) : base(comms, progressEmitter) { }

		/// <inheritdoc/>
		public override bool ShouldProcessItem(ITTMetaCoreItem coreItem) {
			// Only items already finished on the server have an PELROBEX ID to attach to, and items
			// with nothing to add are skipped without a request.
			return coreItem.AttachmentsToAdd.Any() && (coreItem.Status == ObjectStatus.Finished);
		}

		/// <summary>
		/// Sends a <see cref="PELROBEXDotNetCore.Requests.CTTRequest"/> to the PELROBEX Server in order to upload attachments.
		/// </summary>
		/// <param name="coreItem"><see cref="ITTMetaCoreItem"/> corresponding to the given ID.</param>
		/// <returns>The core item together with its attachment identifiers.</returns>
		public override async Task<(ITTMetaCoreItem, IList<string>)> RunAsync(ITTMetaCoreItem coreItem) {
			// The identifier is built from the item's entity type and PELROBEX ID, so both must be set
			// before upload.
			IList<string> attachmentIdentifiers = await Comms.UploadCoreItemAttachmentsAsync(new CTTItemIdentifier(coreItem.HALMEntityType, coreItem.ALMID), coreItem.AttachmentsToAdd, ProgressEmitter);
			return (coreItem, attachmentIdentifiers);
		}
	}
}
