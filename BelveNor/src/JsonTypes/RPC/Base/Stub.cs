namespace BelveNor.JsonTypes.RPC.Base
{
	/// <summary>
	/// A reference to a server record by id.
	/// </summary>
	public class Stub
	{
		public uint? id { get; set; }
	}
}
