/*
 * Converts a ReqIF string attribute value into a multi-line field holding unformatted text, or
 * into a single-line field after the shared length check and truncation.
 */
using System.Text;
using PELROBEXDotNetCore.Extensions;
using PELROBEXDotNetCore.Fields;
using BelveNor.JsonTypes.RPC.Fields;
using ReqIFExchange.Fields;
using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.ReqIF.Import.Validation;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types.AttributeValueConverters;

public class CTTReqIFAttributeValueStringToFieldConverter : CTTReqIFSpecialFieldDefinitionVisitor<Field>
{
	private readonly AttributeValueString attributeValue;
	private readonly CTTReqIFImportLog importLog;

	public CTTReqIFAttributeValueStringToFieldConverter(AttributeValueString inValue, CTTReqIFImportLog importLog)
	{
		DefaultReturn = null;
		attributeValue = inValue;
		this.importLog = importLog;
	}

	#region CTTReqIFSpecialFieldDefinitionVisitor override methods

	public override Field Visit(CTTFieldDefinitionMultiLineString stringField)
	{
		var value = attributeValue.TheValue;

		// The limit is measured in UTF-8 bytes, not characters. A value of 200,000 two-byte
		// characters is 400,000 bytes, so it is logged as auto-corrected and cut to 327675 bytes
		// even though its character count is lower.
		int utfByteLength = Encoding.UTF8.GetByteCount(value);

		if (utfByteLength > 327675)
		{
			var logMessage =
				$"ReqIF '{attributeValue.AttributeDefinition.ToIdentifier()}' value has a byte length of {utfByteLength}, which is longer " +
				$"than the maximum length of {327675} bytes allowed for multi-line string fields. The value will be truncated to fit.";

			importLog.AddError(logMessage, MessageSource.HelixPELROBEX, MessageResolution.AutoCorrected);
			value = value.CutToUTF8ByteLength(327675);
		}

		// isFormatted is false here, unlike the XHTML converter, because the source is plain ReqIF
		// string text.
		return new FormattedStringField()
		{
			id = stringField.FieldID.Id,
			formattedString = new FormattedStringValue() {isFormatted = false, text = value}
		};
	}

	public override Field Visit(CTTFieldDefinitionSingleLineString stringField)
	{
		var value = attributeValue.TheValue;
		value = CTTReqIFSingleLineStringValidator.CheckAndTruncateValue(attributeValue.AttributeDefinition.ToIdentifier(), stringField, value, importLog);

		return new StringField {id = stringField.FieldID.Id, @string = value};
	}

	#endregion
}
