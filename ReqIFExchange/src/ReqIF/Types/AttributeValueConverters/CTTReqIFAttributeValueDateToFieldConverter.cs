/*
 * Turns a ReqIF date-time attribute value into a field by double dispatch on the target field
 * definition. Date definitions receive the raw value, while single-line string definitions receive
 * text formatted for the client. The client localization supplies both the time zone and the
 * culture, and the import log collects any truncation messages from the string validator.
 */
using System;
using PELROBEXDotNetCore.Fields;
using BelveNor.JsonTypes.RPC.Fields;
using ReqIFExchange.Fields;
using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.ReqIF.Import.Validation;
using ReqIFExchange.Session;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types.AttributeValueConverters
{
	/// <summary>
	/// Converts a (ReqIF) attribute value of type date-time to a
	/// polarion field, based on the type of the field definition.
	/// </summary>
	public class CTTReqIFAttributeValueDateToFieldConverter  : CTTReqIFSpecialFieldDefinitionVisitor<Field>
	{
		private readonly CTTClientLocalization clientLocalization;
		private readonly AttributeValueDate     attributeValue;
		private readonly CTTReqIFImportLog      validationLog;

		public CTTReqIFAttributeValueDateToFieldConverter(AttributeValueDate inValue, CTTClientLocalization clientLocalization, 
			CTTReqIFImportLog validationLog)
		{
			// DefaultReturn is set to null; the two Visit overloads below build a Field for date
			// and single-line string definitions.
			DefaultReturn = null;
			this.clientLocalization = clientLocalization;
			this.validationLog = validationLog;
			this.attributeValue = inValue;
		}

		public override Field Visit(CTTFieldDefinitionDate dateField)
		{
			Field result = null;
			// IncludeTime selects a DateTimeField; otherwise the same value goes into a date-only
			// DateField.
			if (dateField.IncludeTime)
			{
				result = new DateTimeField()
				{
					id = dateField.FieldID.Id, 
					dateTime = attributeValue.TheValue
				};
			}
			else
			{
				result = new DateField()
				{
					id = dateField.FieldID.Id, 
					date = attributeValue.TheValue
				};
			}
			return result;
		}

		public override Field Visit(CTTFieldDefinitionSingleLineString stringField)
		{
			string result = "";
			// ConvertTime reads the value by its DateTimeKind and treats Unspecified as local
			// time; without a client zone the text is given in UTC instead.
			if (clientLocalization.TimeZone != null)
			{
				var destinationTime = TimeZoneInfo.ConvertTime(attributeValue.TheValue,clientLocalization.TimeZone);
				// "g" is the culture's short date plus short time pattern, e.g. 6/15/2009 1:45 PM
				// under en-US, so seconds are dropped from the text.
				result = destinationTime.ToString("g", clientLocalization.Locale);
			}
			else
			{
				var destinationTime = attributeValue.TheValue.ToUniversalTime();
				result = destinationTime.ToString("g", clientLocalization.Locale);
			}
			// The formatted text is checked against the string field's limits and may be
			// shortened, with the log recording it.
			result = CTTReqIFSingleLineStringValidator.CheckAndTruncateValue(new CTTReqIFIdentifier(attributeValue.AttributeDefinition), stringField, result, 
				validationLog);
			return new StringField
			{
				id = stringField.FieldID.Id, 
				@string = result
			};
		}
	}
}
