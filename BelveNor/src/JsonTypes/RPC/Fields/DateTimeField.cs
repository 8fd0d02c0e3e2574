/*
 * A date-and-time field value, serialized under the member dateTime.
 */
namespace BelveNor.JsonTypes.RPC.Fields
{
	public class DateTimeField : Field
	{
		public System.DateTime dateTime { get; set; }
	}
}
