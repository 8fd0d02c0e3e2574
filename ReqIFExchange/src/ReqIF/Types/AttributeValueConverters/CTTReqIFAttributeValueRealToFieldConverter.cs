/*
 * Converts a ReqIF real attribute value into one of two fields. For a single-line string field it
 * uses the value's ToString text, truncated by the string validator. For a real field it makes a
 * decimal field, but only when that string form passes CheckValue against the field definition.
 */
using PELROBEXDotNetCore.Fields;
using BelveNor.JsonTypes.RPC.Fields;
using ReqIFExchange.Fields;
using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.ReqIF.Import.Validation;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types.AttributeValueConverters;

public class CTTReqIFAttributeValueRealToFieldConverter : CTTReqIFSpecialFieldDefinitionVisitor<Field>
{
	private readonly AttributeValueReal attributeValue;
	private readonly CTTReqIFImportLog importLog;

	public CTTReqIFAttributeValueRealToFieldConverter(AttributeValueReal inValue, CTTReqIFImportLog importLog)
	{
		DefaultReturn = null;

		this.importLog = importLog;
		attributeValue = inValue;
	}

	#region CTTReqIFSpecialFieldDefinitionVisitor override methods

	public override Field Visit(CTTFieldDefinitionSingleLineString stringField)
	{
		var value = attributeValue.TheValue.ToString();
		value = CTTReqIFSingleLineStringValidator.CheckAndTruncateValue(attributeValue.AttributeDefinition.ToIdentifier(), stringField, value, importLog);

		return new StringField {id = stringField.FieldID.Id, @string = value};
	}

	public override Field? Visit(CTTFieldDefinitionReal realField)
	{
		Field? retVal = null;

		// If the check fails, no field is produced and null is returned; the check reports to the
		// import log passed in.
		if (CTTReqIFSingleLineStringValidator.CheckValue(attributeValue.AttributeDefinition.ToIdentifier(), realField, attributeValue.TheValue.ToString(), importLog))
		{
			retVal = new DecimalField {id = realField.FieldID.Id, @decimal = attributeValue.TheValue};
		}

		return retVal;
	}

	#endregion
}
