/*
 * References a requirement type by id, as used by Requirement.requirementType.
 */
namespace BelveNor.JsonTypes.RPC.Base
{
	public class RequirementTypeStub : Stub
	{
	}
}
