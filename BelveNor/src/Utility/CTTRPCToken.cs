using System;
using System.Text;
using Newtonsoft.Json.Linq;

namespace BelveNor.Utility
{
	/// <summary>
	/// A session token: three base64url parts "header.payload.signature". The payload is JSON with
	/// projectUUID, projectName and exp (Unix seconds). The signature is not checked here.
	/// </summary>
	public class CTTRPCToken
	{
		readonly string token;
		readonly string projectUUID;
		readonly string projectName;
		readonly DateTimeOffset expires;

		/// <summary>
		/// Throws InvalidCastException when the text is not such a token.
		/// </summary>
		public CTTRPCToken(string token)
		{
			string[] parts = token.Split('.');
			try
			{
				if (parts.Length != 3)
				{
					throw new FormatException("A session token has three parts.");
				}
				string payloadPart = parts[1].Replace('-', '+').Replace('_', '/');
				payloadPart = payloadPart.PadRight(payloadPart.Length + (4 - payloadPart.Length % 4) % 4, '=');
				JObject payload = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payloadPart)));

				projectUUID = (string)payload["projectUUID"];
				projectName = (string)payload["projectName"];
				expires = DateTimeOffset.FromUnixTimeSeconds((long)payload["exp"]);
			}
			catch (Exception e)
			{
				throw new InvalidCastException("The session token is malformed.", e);
			}
			this.token = token;
		}

		public string GetProjectUUID()
		{
			return projectUUID;
		}

		public string GetProjectName()
		{
			return projectName;
		}

		public bool IsTokenExpired()
		{
			return expires <= DateTimeOffset.UtcNow;
		}

		public static implicit operator CTTRPCToken(string token)
		{
			return token == null ? null : new CTTRPCToken(token);
		}

		public static implicit operator string(CTTRPCToken token)
		{
			return token?.token;
		}
	}
}
