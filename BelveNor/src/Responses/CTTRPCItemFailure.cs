using BelveNor.JsonTypes;
using BelveNor.JsonTypes.RPC;

namespace BelveNor.Responses
{
	/// <summary>
	/// An item the server did not create. ItemIndex is its position in the list that was sent;
	/// Item is the item sent (null for links).
	/// </summary>
	public class CTTRPCItemFailure
	{
		string rpcErrorToReport;

		public int ItemIndex { get; set; }

		public CoreItem Item { get; set; }

		public CTTRPCJsonError Error { get; set; }

		/// <summary>
		/// The server's message unless a caller sets another.
		/// </summary>
		public string RPCErrorToReport
		{
			get { return rpcErrorToReport ?? Error?.message; }
			set { rpcErrorToReport = value; }
		}
	}
}
