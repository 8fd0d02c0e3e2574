/*
 * References a link definition by id, as used by Link.linkDefinition.
 */
namespace BelveNor.JsonTypes.RPC.Base
{
	public class LinkDefinitionStub : Stub
	{
	}
}
