/*
 * The reply of GetProductVersion, which holds the server's version as text.
 */
namespace BelveNor.JsonTypes.RPC.Configs
{
	public class HALMServerVersion
	{
		public string version { get; set; }
	}
}
