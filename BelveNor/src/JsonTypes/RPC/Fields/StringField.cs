/*
 * A string field value, serialized under the JSON member string.
 */
namespace BelveNor.JsonTypes.RPC.Fields
{
	public class StringField : Field
	{
		public string @string { get; set; }
	}
}
