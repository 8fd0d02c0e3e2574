/*
 * Sends RPC requests through an ITTClient and turns each response into a typed result or a
 * CTTRPCRequestException. Calls go through SendAndHandleRequest to the client, then HandleResponse
 * checks transport status, deserializes the JSON payload and converts its result to T. AuthToken
 * and ESigID are lock-guarded strings shared across threads.
 */
using PELROBEXNetworkDotNet;
using PELROBEXNetworkDotNet.Constants;
using System;
using BelveNor.Requests;
using Newtonsoft.Json;
using BelveNor.JsonTypes;

namespace BelveNor
{
	public class CTTRPCClient
	{
		readonly ITTClient client;

		readonly object authTokenLock = new object();
		readonly object esigIDLock = new object();

		string authToken = string.Empty;
		string esigID = string.Empty;
        public CTTRPCClient(CTTServerConnectionInfo connectionInfo, CTTRequestClientType clientType, string tempPath = null)
        {
			client = new CTTClient(connectionInfo, clientType, tempPath);
        }

		public CTTRPCClient(ITTClient pelrobexClient)
		{
			// A null client is rejected here, so later sends never need a null check.
			client = pelrobexClient ?? throw new ArgumentNullException("pelrobexClient");
		}


		/// <summary>
		/// Each of the two values has its own lock, so reading or writing one never waits on the
		/// other; both start as empty strings.
		/// </summary>
		public  string AuthToken {
			get { 
				string returnValue = null;
				lock(authTokenLock){ returnValue = authToken;  }
				return returnValue;
			}
			set { lock(authTokenLock) {  authToken = value; } }
		}

		public string ESigID {
			get {
				string returnValue = null;
				lock (esigIDLock) { returnValue = esigID; }
				return returnValue;
			}
			set { lock (esigIDLock) { esigID = value; } }
		}

        public T SendAndHandleRequest<T>(ITTRPCRequestBuilder requestBuilder)
		{
			requestBuilder.BuildRequest(); 

			return SendAndHandleRequest<T>(requestBuilder.BuildRequest(), requestBuilder.RequestDescription);
		}

		public T SendAndHandleRequest<T>(CTTRPCRequest rpcRequest, string requestDescription)
		{
			return HandleResponse<T>(client.SendRequest(rpcRequest), requestDescription);
		}

		protected T HandleResponse<T>(CTTRPCResponse rpcResponse, string requestDescription)
        {
			T ret = default;

			// A failed transport response throws with CmdStat and ErrorMessage, falling back to
			// "Unknown Error".
			if (rpcResponse.IsSuccess())
			{
				CTTRPCJsonResponse rpcJsonResponse = JsonConvert.DeserializeObject<CTTRPCJsonResponse>(rpcResponse.PayloadJson);

				// The transport can succeed while the JSON payload still reports failure, so this
				// second check is needed.
				if (rpcJsonResponse.IsSuccess())
				{
					ret = rpcJsonResponse.result.ToObject<T>();
				}
				else
				{
					string errMsg = "";
					if (rpcJsonResponse.error != null && rpcJsonResponse.error.message != null)
					{
						errMsg = rpcJsonResponse.error.message;
					}
					// With a null description the message becomes "RPC request failed."; errMsg
					// stays empty when error or its message is null.
					throw new CTTRPCRequestException((requestDescription ?? "RPC") + " request failed.", rpcJsonResponse.status.code, errMsg);
				}
			}
			else
            {
				throw new CTTRPCRequestException((requestDescription ?? "RPC") + " request failed.", rpcResponse.CmdStat, rpcResponse.ErrorMessage ?? "Unknown Error");
			}

			return ret;

		}

	}
}
