/*
 * Holds a deserialized reply. IsSuccess is true only when status.code is CmdStatus.OK, and a reply
 * without status throws NullReferenceException.
 */
using Newtonsoft.Json.Linq;
using PELROBEXDotNetCore;

namespace BelveNor.JsonTypes
{
	/// <summary>
	/// The envelope of every reply: {"status":{"code":n},"result":...,"error":{"message":"..."}}.
	/// </summary>
	public class CTTRPCJsonResponse
	{
		public CTTRPCJsonStatus status { get; set; }

		public JToken result { get; set; }

		public CTTRPCJsonError error { get; set; }

		public bool IsSuccess()
		{
			return CTTConstants.IsSuccess(status.code);
		}
	}
}
