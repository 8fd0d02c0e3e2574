/*
 * A date field value, serialized under the JSON member date.
 */
namespace BelveNor.JsonTypes.RPC.Fields
{
	public class DateField : Field
	{
		public System.DateTime date { get; set; }
	}
}
