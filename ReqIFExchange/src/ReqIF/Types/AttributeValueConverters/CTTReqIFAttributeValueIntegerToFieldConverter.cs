/*
 * Turns one ReqIF integer attribute value into a field value for whichever target field kind is
 * visited: single-line string, integer or decimal. Each path checks the value against the target
 * field through CTTReqIFSingleLineStringValidator and writes any problems to the import log given
 * at construction.
 */
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Fields;
using BelveNor.JsonTypes.RPC.Fields;
using ReqIFExchange.Fields;
using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.ReqIF.Import.Validation;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types.AttributeValueConverters;

/// <summary>
/// Converts a ReqIF integer into a string, integer or decimal field; unhandled field kinds return
/// null.
/// </summary>
public class CTTReqIFAttributeValueIntegerToFieldConverter : CTTReqIFSpecialFieldDefinitionVisitor<Field>
{
	private readonly AttributeValueInteger attributeValue;
	private readonly CTTReqIFImportLog importLog;

	public CTTReqIFAttributeValueIntegerToFieldConverter(AttributeValueInteger inValue, CTTReqIFImportLog importLog)
	{
		DefaultReturn = null;
		attributeValue = inValue;
		this.importLog = importLog;
	}

	#region CTTReqIFSpecialFieldDefinitionVisitor override methods

	public override Field Visit(CTTFieldDefinitionSingleLineString stringField)
	{
		var value = attributeValue.TheValue.ToString();
		// The string path always returns a field, holding whatever text the validator hands back.
		value = CTTReqIFSingleLineStringValidator.CheckAndTruncateValue(attributeValue.AttributeDefinition.ToIdentifier(), stringField, value, importLog);

		return new StringField {id = stringField.FieldID.Id, @string = value};
	}

	public override Field Visit(CTTFieldDefinitionInteger integerField)
	{
		var identifier = attributeValue.AttributeDefinition.ToIdentifier();
		// Stays null when a range check or CheckValue fails, so nothing is imported for this
		// attribute and the reason is already logged.
		Field? retVal = null;

		// The ReqIF value can exceed Int32, so it is range-checked before the cast below, which
		// would otherwise wrap silently.
		if (attributeValue.TheValue < int.MinValue)
		{
			importLog.AddError($"Cannot convert ReqIF '{identifier}' AttributeValue [{attributeValue.TheValue}] to {Resources.PELROBEXProductName} '{integerField.LongName}' field because the ReqIF value is less than {int.MinValue}", MessageSource.HelixPELROBEX, MessageResolution.NotImported);
		}
		else if (attributeValue.TheValue > int.MaxValue)
		{
			// Example: a ReqIF value of 3000000000 is above 2147483647, so this error is logged
			// and the method returns null.
			importLog.AddError($"Cannot convert ReqIF '{identifier}' AttributeValue [{attributeValue.TheValue}] to {Resources.PELROBEXProductName} '{integerField.LongName}' field because the ReqIF value is greater than {int.MaxValue}", MessageSource.HelixPELROBEX, MessageResolution.NotImported);
		}
		else if (CTTReqIFSingleLineStringValidator.CheckValue(attributeValue.AttributeDefinition.ToIdentifier(), integerField, attributeValue.TheValue.ToString(), importLog))
		{
			// By here the value lies within Int32 range, so the cast keeps it unchanged, e.g. -5
			// stays -5.
			retVal = new IntegerField {id = integerField.FieldID.Id, integer = (int)attributeValue.TheValue};
		}

		return retVal;
	}

	public override Field? Visit(CTTFieldDefinitionReal realField)
	{
		Field? retVal = null;

		// No Int32 range check is needed here because the whole value is assigned to the decimal
		// field.
		if (CTTReqIFSingleLineStringValidator.CheckValue(attributeValue.AttributeDefinition.ToIdentifier(), realField, attributeValue.TheValue.ToString(), importLog))
		{
			// Unlike the integer path, a value such as 3000000000 can reach this field if
			// CheckValue accepts its text.
			retVal = new DecimalField {id = realField.FieldID.Id, @decimal = attributeValue.TheValue};
		}

		return retVal;
	}

	#endregion
}
