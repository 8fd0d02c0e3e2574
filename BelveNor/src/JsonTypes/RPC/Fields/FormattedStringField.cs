/*
 * A field value whose text and format flag sit in formattedString.
 */
namespace BelveNor.JsonTypes.RPC.Fields
{
	public class FormattedStringField : Field
	{
		public FormattedStringValue formattedString { get; set; }
	}
}
