/*
 * An empty interface that Field implements for every field value.
 */
namespace BelveNor.JsonTypes.RPC.Fields
{
	public interface IField
	{
	}
}
