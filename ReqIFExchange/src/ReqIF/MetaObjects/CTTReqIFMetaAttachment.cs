/*
 * Represents one file taken out of a ReqIF XHTML value as an attachment to be created in the tool,
 * getting its local path and upload name from the wrapped HTML file object. Its identifier pairs
 * the Attachments table with ALMID, and it has no foreign id or foreign type, so those two getters
 * throw NotSupportedException.
 */
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Constants;
using ReqIFExchange.MetaObjects;
using ReqIFExchange.ReqIF.Import;

namespace ReqIFExchange.ReqIF.MetaObjects;

public class CTTReqIFMetaAttachment : CTTReqIFBaseMetaObject, ITTMetaAttachment
{
	private readonly CTTReqIFHtmlFileObject htmlFileObject;

	/// <summary>
	/// Zero until the attachment is created in the tool, after which PELROBEXIdentifier refers to it.
	/// </summary>
	public RecordID ALMID { get; set; } = 0;
	/// <summary>
	/// Taken from the shared counter when the instance is built, so each attachment gets the next
	/// id in the sequence.
	/// </summary>
	public uint MetaObjectID { get; } = CTTReqIFMetaObjectIdentifier.GetNextID();

	public CTTReqIFMetaAttachment(CTTReqIFImportData importData, CTTReqIFHtmlFileObject htmlFileObject) : base(importData)
	{
		this.htmlFileObject = htmlFileObject;
	}

	public string LocalFilePath => htmlFileObject.FilePath;
	public string UploadFilename => htmlFileObject.GetFileNameWithExtension();

	public string ForeignID { get => throw new NotSupportedException("ReqIF does not have a ForeignID for 'AttributeValues', let alone for a portion of a value."); }
	public string ForeignTypeID { get => throw new NotSupportedException("No foreign type associated with this object."); }
	public CTTItemIdentifier PELROBEXIdentifier => new CTTItemIdentifier(HALMEntityType, ALMID);

	public override TableID HALMEntityType { get => TableID.Attachments; }
	public override string ForeignTypeName { get => "Attachment"; }
}
