/*
 * A decimal field value, held as a double under the member decimal.
 */
namespace BelveNor.JsonTypes.RPC.Fields
{
	public class DecimalField : Field
	{
		public double @decimal { get; set; }
	}
}
