using PELROBEXNetworkDotNet;

namespace BelveNor.Requests
{
	public interface ITTRPCRequestBuilder
	{
		/// <summary>
		/// Null is reported as "RPC".
		/// </summary>
		string RequestDescription { get; }

		/// <summary>
		/// May be called more than once per send, so it must have no side effects.
		/// </summary>
		CTTRPCRequest BuildRequest();
	}
}
