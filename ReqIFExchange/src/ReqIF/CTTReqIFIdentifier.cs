using ReqIFExchange.ReqIF.Types;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF {
	/// <summary>
	/// System of identificating IReqIF objects. Encapsulates logic of the description, longname, and identifier of a ReqIF element and when they should be used.
	/// </summary>
	public class CTTReqIFIdentifier {

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="reqIFObject">Typed ReqIF object for this system of identification.</param>
		public CTTReqIFIdentifier(CTTReqIFObject reqIFObject) : this(reqIFObject.ID, reqIFObject.Description, reqIFObject.LongName) { }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="reqIFObject"><see cref="ReqIFSharp">Deserialized ReqIF object.</see></param>
		public CTTReqIFIdentifier(Identifiable reqIFObject) : this(reqIFObject.Identifier, reqIFObject.Description, reqIFObject.LongName) { }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="reqIFID">ReqIF ID.</param>
		/// <param name="reqIFDescription">ReqIF Description.</param>
		/// <param name="reqIFName">ReqIF LongName.</param>
		public CTTReqIFIdentifier(string reqIFID, string reqIFDescription = null, string reqIFName = null) {
			ReqIFID = reqIFID;
			ReqIFDescription = reqIFDescription;
			ReqIFName = reqIFName;
		}

		/// <summary>
		/// ReqIF ID.
		/// </summary>
		public string ReqIFID { get; private set; }

		/// <summary>
		/// ReqIF LongName.
		/// </summary>
		public string ReqIFName { get; private set; }

		/// <summary>
		/// ReqIF Description.
		/// </summary>
		public string ReqIFDescription { get; private set; }

		/// <summary>
		/// How this ReqIF identifier should be communicated through in a display.
		/// </summary>
		public string DisplayText => ReqIFName ?? ReqIFDescription ?? ReqIFID;

		/// <summary>
		/// Get the display text of the given ReqIF identifiable object.
		/// </summary>
		/// <param name="reqIFObject">The valid ReqIF object.</param>
		/// <returns>The display text of the <paramref name="reqIFObject"/>./></returns>
		public static string GetDisplayText(ReqIFSharp.Identifiable reqIFObject) {
			// Builds a throwaway identifier only to reuse the display fallback rule.
			return new CTTReqIFIdentifier(reqIFObject).DisplayText;
		}

		/// <summary>
		/// Gets a string representation of this object.
		/// </summary>
		/// <returns>How this ReqIF identifier should be communicated through in a display. <see cref="DisplayText"/></returns>
		public override string ToString() {
			return DisplayText;
		}
	}
}
