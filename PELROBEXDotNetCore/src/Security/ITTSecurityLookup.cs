using PELROBEXDotNetCore.Constants;

namespace PELROBEXDotNetCore.Security
{
	/// <summary>
	/// Contract for command permission checks. A true result means every layer of checks passed,
	/// ending with workflow, so a caller should not run any of those checks again on its own. A
	/// null subTypeID leaves the subtype-specific checks without a subtype.
	/// </summary>
	public interface ITTSecurityLookup
	{
		/// <summary>
		/// Check if the current user can perform a given command, performing all relevant checks: general
		/// permission, connection-entity permission, entity-specific command permissions, connection-entity
		/// entity-specific command permissions, and finally, workflow.
		/// </summary>
		bool CanUserDo(CTTCommandSecurity commandSecurity,
			RecordID subTypeID = null);
	}
}
