using System;

namespace ReqIFExchange.ReqIF {
	/// <summary>
	/// Unique identifier for a ReqIF document in a session. 
	/// </summary>
	public class CTTReqIFDocumentSessionIdentifier {
		private string documentIdentifier;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="documentIdentifier">ReqIF file name with suffix.</param>
		public CTTReqIFDocumentSessionIdentifier(string documentIdentifier) {
			this.documentIdentifier = documentIdentifier;
		}

		/// <summary>
		/// Gets whether another deeply equals this one.
		/// </summary>
		public override bool Equals(object obj) {
			// Equality is by exact, case-sensitive file name, so instances can serve as dictionary
			// keys.
			if (obj is not CTTReqIFDocumentSessionIdentifier otherDocumentIdentifier) { return false; }
			return (this.documentIdentifier == otherDocumentIdentifier.documentIdentifier);
		}

		/// <summary>
		/// Gets the hash code for this instance.
		/// </summary>
		public override int GetHashCode() {
			// Must agree with Equals; both use only the identifier string.
			return HashCode.Combine(documentIdentifier);
		}

		/// <summary>
		/// Gets a string representation of this instance.
		/// </summary>
		/// <returns>ReqIF File Name and suffix.</returns>
		public override string ToString() {
			return documentIdentifier;
		}
	}
}
