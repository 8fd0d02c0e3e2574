using BelveNor.JsonTypes.RPC;
using BelveNor.JsonTypes.RPC.Base;

namespace BelveNor.Responses
{
	/// <summary>
	/// An item the server created. ItemIndex is its position in the list that was sent; Item is
	/// the item sent, its id set to the new record id (null for links).
	/// </summary>
	public class CTTRPCItemSuccess
	{
		public int ItemIndex { get; set; }

		public CoreItem Item { get; set; }

		public Stub RPCStub { get; set; }
	}
}
