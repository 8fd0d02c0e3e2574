/*
 * Wraps any identifiable ReqIF element and normalizes its text: blank long names and descriptions
 * become null, and a missing identifier becomes an empty string. Identifier is created once per
 * wrapper in the constructor and also drives DisplayName.
 */
using System;

namespace ReqIFExchange.ReqIF.Types
{
	using ReqIFSharp;

	public class CTTReqIFObject
	{
		private readonly Identifiable reqIFObject;

		public CTTReqIFObject(Identifiable reqIFObject)
		{
			this.reqIFObject = reqIFObject;

			Identifier = new CTTReqIFIdentifier(this);
		}

		public string LongName    => ReturnNullForEmpty(reqIFObject.LongName);
		public string ID          => reqIFObject.Identifier ?? string.Empty;
		public string Description => ReturnNullForEmpty(reqIFObject.Description);
		public string DisplayName => Identifier.DisplayText;


		public CTTReqIFIdentifier Identifier { get; private set; }
		public DateTimeOffset     LastChange => reqIFObject.LastChange;

		/// <summary>
		/// Whitespace-only input counts as empty, e.g. "  " returns null.
		/// </summary>
		private string ReturnNullForEmpty(string input)
		{
			string result = null;
			if (!string.IsNullOrWhiteSpace(input))
			{
				result = input;
			}
			return result;
		}
	}
}
