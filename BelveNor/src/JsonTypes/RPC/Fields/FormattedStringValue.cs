/*
 * Holds the text and the isFormatted flag of a formatted-string value.
 */
namespace BelveNor.JsonTypes.RPC.Fields
{
	public class FormattedStringValue
	{
		public bool isFormatted { get; set; }

		public string text { get; set; }
	}
}
