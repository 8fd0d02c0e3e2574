/*
 * Keeps one request's method, payload, description, token and optional file until BuildRequest
 * turns them into a CTTRPCRequest. Each call serializes the payload afresh and changes no state.
 */
using Newtonsoft.Json;
using PELROBEXNetworkDotNet;
using PELROBEXNetworkDotNet.Constants;

namespace BelveNor.Requests
{
	/// <summary>
	/// Builds one request from a method and a payload object; null payload members are left out.
	/// </summary>
	public class CTTRPCRequestBuilder : ITTRPCRequestBuilder
	{
		/// <summary>
		/// Shared by all builders. A null member, such as an unset id, is left out of the JSON
		/// rather than sent as null.
		/// </summary>
		static readonly JsonSerializerSettings payloadSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

		readonly CTTRPCMethod method;
		readonly object payload;

		public CTTRPCRequestBuilder(CTTRPCMethod method, object payload, string requestDescription)
		{
			this.method = method;
			this.payload = payload;
			RequestDescription = requestDescription;
		}

		public string RequestDescription { get; }

		public string AuthToken { get; set; }

		public string Filepath { get; set; }

		public string Filename { get; set; }

		public CTTRPCRequest BuildRequest()
		{
			return new CTTRPCRequest
			{
				Method = method,
				AuthToken = AuthToken,
				PayloadJson = JsonConvert.SerializeObject(payload, payloadSettings),
				Filepath = Filepath,
				Filename = Filename
			};
		}
	}
}
