/*
 * A core item that also names its requirement type through a stub.
 */
using BelveNor.JsonTypes.RPC.Base;

namespace BelveNor.JsonTypes.RPC.RM
{
	public class Requirement : CoreItem
	{
		public RequirementTypeStub requirementType { get; set; }
	}
}
