using PELROBEXDotNetCore;
using PELROBEXNetworkDotNet;

namespace BelveNor
{
	/// <summary>
	/// A failed RPC request. The message ends with the server's (or the transport's) error text.
	/// </summary>
	public class CTTRPCRequestException : CTTALMRequestException
	{
		public CTTRPCRequestException(string message, CmdStatus resultStatus, string rpcErrorMessage)
			: base((message + " " + rpcErrorMessage).TrimEnd(), resultStatus)
		{
		}
	}
}
