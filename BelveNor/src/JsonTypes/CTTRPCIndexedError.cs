namespace BelveNor.JsonTypes
{
	/// <summary>
	/// A per-item error of a bulk reply; index is the item's position in the request.
	/// </summary>
	public class CTTRPCIndexedError : CTTRPCJsonError
	{
		public int index { get; set; }
	}
}
