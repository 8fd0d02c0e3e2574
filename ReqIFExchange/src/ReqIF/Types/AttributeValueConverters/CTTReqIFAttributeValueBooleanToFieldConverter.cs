using PELROBEXDotNetCore.Fields;
using BelveNor.JsonTypes.RPC.Fields;
using ReqIFExchange.Fields;
using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.ReqIF.Import.Validation;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types.AttributeValueConverters
{
	/// <summary>
	/// Converts a (ReqIF) attribute value of type boolean to a
	/// polarion field, based on the type of the field definition Visitor pattern is used to check the polarion field type.
	/// </summary>
	public class CTTReqIFAttributeValueBooleanToFieldConverter : CTTReqIFSpecialFieldDefinitionVisitor<Field>
	{
		private readonly AttributeValueBoolean      attributeValue;
		private readonly CTTReqIFImportLog          importLog;

		public CTTReqIFAttributeValueBooleanToFieldConverter(AttributeValueBoolean inValue, 
			CTTReqIFImportLog importLog)
		{
			// Field types other than boolean and single-line string produce null, meaning no
			// field.
			DefaultReturn = null;
			this.importLog = importLog;
			attributeValue = inValue;
		}

		public override Field Visit(CTTFieldDefinitionBoolean booleanField)
		{
			return new BooleanField
			{
				id      = booleanField.FieldID.Id,
				boolean = attributeValue.TheValue
			};
		}
		
		public override Field Visit(CTTFieldDefinitionSingleLineString stringField)
		{
			// Written as lowercase "true" or "false", then checked against the field's length
			// limit.
			string stringValue = attributeValue.TheValue ? "true" : "false";
			stringValue = CTTReqIFSingleLineStringValidator.CheckAndTruncateValue(new CTTReqIFIdentifier(attributeValue.AttributeDefinition), stringField, 
				stringValue, importLog);
			return new StringField
			{
				id      = stringField.FieldID.Id,
				@string = stringValue
			};
		}
	}
}
