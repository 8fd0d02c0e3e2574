/*
 * An integer field value, serialized under the JSON member integer.
 */
namespace BelveNor.JsonTypes.RPC.Fields
{
	public class IntegerField : Field
	{
		public int integer { get; set; }
	}
}
