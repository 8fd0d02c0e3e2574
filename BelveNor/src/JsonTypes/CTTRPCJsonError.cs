namespace BelveNor.JsonTypes
{
	/// <summary>
	/// The error of a reply, or of one item inside a creation result.
	/// </summary>
	public class CTTRPCJsonError
	{
		public int code { get; set; }

		public string message { get; set; }
	}
}
