/*
 * A requirement type reply, mapped to CTTRequirementType by its id and name.
 */
namespace BelveNor.JsonTypes.RPC.RM
{
	public class RequirementType
	{
		public uint id { get; set; }

		public string name { get; set; }
	}
}
