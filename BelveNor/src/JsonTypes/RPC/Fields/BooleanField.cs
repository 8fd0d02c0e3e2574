/*
 * A boolean field value, serialized under the JSON member boolean.
 */
namespace BelveNor.JsonTypes.RPC.Fields
{
	public class BooleanField : Field
	{
		public bool boolean { get; set; }
	}
}
