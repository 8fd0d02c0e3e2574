/*
 * Carries the reply's status code, deserialized into the CmdStatus enum.
 */
using PELROBEXDotNetCore;

namespace BelveNor.JsonTypes
{
	public class CTTRPCJsonStatus
	{
		public CmdStatus code { get; set; }
	}
}
