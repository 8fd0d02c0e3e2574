/*
 * The reply of UploadAttachmentAsync, which carries only the attachment's id.
 */
namespace BelveNor.JsonTypes.RPC.Attachments
{
	public class Attachment
	{
		public uint id { get; set; }
	}
}
