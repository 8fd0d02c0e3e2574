/*
 * Converts a ReqIF XHTML attribute value into a tool field and collects any files it references as
 * attachments of the meta object. A multi-line target keeps formatted markup after object tags are
 * processed. A single-line target gets plain text, with removed objects replaced by file names.
 * The special Attachments target saves the whole XHTML as an .html file attachment instead of a
 * field value. MetaObject must be set before visiting, because attachments are added to it or
 * reported against its entity type.
 */
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Fields;
using PELROBEXDotNetCore.IO;
using BelveNor.JsonTypes.RPC.Fields;
using ReqIFExchange.Fields;
using ReqIFExchange.MetaObjects;
using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.ReqIF.Import.Validation;
using ReqIFExchange.ReqIF.MetaObjects;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types.AttributeValueConverters;

public class CTTReqIFAttributeValueXHTMLToFieldConverter : CTTReqIFSpecialFieldDefinitionVisitor<Field>
{
	private readonly AttributeValueXHTML attributeValue;
	private readonly CTTReqIFImportData importData;

	private readonly CTTReqIFHtmlManipulator htmlManipulator;

	public CTTReqIFAttributeValueXHTMLToFieldConverter(AttributeValueXHTML inValue, CTTReqIFImportData importData)
	{
		DefaultReturn = null;
		this.importData = importData;
		attributeValue = inValue;

		htmlManipulator = new CTTReqIFHtmlManipulator(this.importData.ValidationLog, this.importData.ReqIFDirectory);
	}

	public ITTMetaObjectWithFieldValues MetaObject { get; set; }

	public bool IsSimplified { get; private set; }
	public string OriginalValue { get; private set; }

	#region CTTReqIFSpecialFieldDefinitionVisitor override methods

	public override Field? Visit(CTTFieldDefinitionMultiLineString stringField)
	{
		FormattedStringField? retVal = null;

		var (attachments, value) = htmlManipulator.ProcessObjectTags(attributeValue.TheValue, replaceRemovedWithFilename: false);
		retVal = new FormattedStringField() {id = stringField.FieldID.Id, formattedString = new FormattedStringValue() {isFormatted = true, text = value}};

		PopulateCoreItemAttachments(attachments);
		DetermineIfSimplified(attributeValue.TheValue, value);
		return retVal;
	}

	public override Field? Visit(CTTFieldDefinitionSingleLineString stringField)
	{
		var (attachments, value) = htmlManipulator.ConvertToPlainText(attributeValue.TheValue, replaceRemovedWithFilename: true);

		StringField? retVal = null;

		PopulateCoreItemAttachments(attachments);

		var stringValue = value;
		stringValue = CTTReqIFSingleLineStringValidator.CheckAndTruncateValue(attributeValue.AttributeDefinition.ToIdentifier(), stringField, stringValue, importData.ValidationLog);
		retVal = new StringField {id = stringField.FieldID.Id, @string = stringValue};

		// Compares against the truncated value, so truncation alone also counts as simplification.
		DetermineIfSimplified(attributeValue.TheValue, stringValue);

		return retVal;
	}

	public override Field? Visit(CTTReqIFSpecialFieldDefinition specialFieldDefinition)
	{
		if (specialFieldDefinition.GetFieldTypeName() == CTTReqIFSpecialFieldDefinition.Attachments)
		{
			var (attachments, value) = htmlManipulator.ConvertToPlainText(attributeValue.TheValue, replaceRemovedWithFilename: false);

			// The raw XHTML, not the plain text, is written to the file. Blank plain text means
			// nothing is saved, but any files found by the conversion are still attached.
			if (string.IsNullOrWhiteSpace(value) == false)
			{
				var reqIFIdentifier = attributeValue.AttributeDefinition.ToIdentifier();
				var prefix = $"{reqIFIdentifier}_";
				var extension = ".html";

				var filePath = CTTUniqueFileCreator.CreateUniqueFile(importData.ReqIFDirectory, prefix, extension);

				if (filePath != null)
				{
					File.WriteAllText(filePath, attributeValue.TheValue);

					attachments.Add(new CTTReqIFHtmlFileObject(filePath));
				}
				else
				{
					var logMessage = $"Failed to write ReqIF {reqIFIdentifier} value to a file in order to add the contents as an attachment.";
					importData.ValidationLog.AddError(logMessage, MessageSource.HelixPELROBEX, MessageResolution.NotImported);
				}
			}

			PopulateCoreItemAttachments(attachments);
		}

		// Comparing with an empty string marks every non-empty source value as simplified. The
		// same CTTReqIFNotRpcField is returned for any special field type, not only Attachments.
		DetermineIfSimplified(attributeValue.TheValue, string.Empty);
		return new CTTReqIFNotRpcField();
	}

	#endregion

	/// <summary>
	/// Does nothing for an empty list. On a core item each file becomes a CTTReqIFMetaAttachment;
	/// any other meta object gets one NotImported error listing the file names.
	/// </summary>
	protected void PopulateCoreItemAttachments(IList<CTTReqIFHtmlFileObject> coreItemAttachments)
	{
		if (coreItemAttachments.Count > 0)
		{
			if (MetaObject is ITTMetaCoreItem metaCoreItem)
			{
				foreach (var attachment in coreItemAttachments)
				{
					metaCoreItem.AttachmentsToAdd.Add(new CTTReqIFMetaAttachment(importData, attachment));
				}
			}
			else
			{
				var filenamesString = string.Join(",", coreItemAttachments.Select(x => Path.GetFileName(x.FilePath)));

				var logMessage =
					$"File attachments are not supported by {Resources.PELROBEXProductName} {importData.ExistingDataLookup.FieldLabelLookup.GetLowerCasePlural(MetaObject.HALMEntityType)}. " +
					$"The following attachments will not be imported: {filenamesString}";
				importData.ValidationLog.AddError(logMessage, MessageSource.HelixPELROBEX, MessageResolution.NotImported);
			}
		}
	}

	private void DetermineIfSimplified(string originalValue, string currentValue)
	{
		// IsSimplified is only ever set, never cleared, and OriginalValue holds the source from
		// the latest call that changed the text.
		if (originalValue != null && originalValue.Equals(currentValue) == false)
		{
			IsSimplified = true;
			OriginalValue = originalValue;
		}
	}
}
