using ReqIFSharp;

namespace ReqIFExchange.ReqIF {
	/// <summary>
	/// Builds the <see cref="CTTReqIFIdentifier"/> of a deserialized ReqIF object.
	/// </summary>
	public static class CTTReqIFIdentifierExtensions {
		public static CTTReqIFIdentifier ToIdentifier(this Identifiable reqIFObject) => new CTTReqIFIdentifier(reqIFObject);
	}
}
