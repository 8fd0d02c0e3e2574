/*
 * A document sent to CreateDocuments, carrying only CoreItem's id and fields.
 */
namespace BelveNor.JsonTypes.RPC.RM
{
	public class Document : CoreItem
	{
	}
}
