using ReqIFExchange.Controllers.Results;
using ReqIFExchange.Session;
using System;

namespace ReqIFExchange.ReqIF {

	/// <summary>
	/// Exception thrown while trying to export or import a ReqIF file.
	/// </summary>
	public class CTTReqIFLoadFailedException : CTTReqIFException {
		/// <summary>
		/// Error message.
		/// </summary>
		public const string ErrorMessage = "Cannot load the ReqIF file.";

		/// <summary>
		/// Constructs an exception with a default message type.
		/// </summary>
		/// <param name="filename">Filename for the failed ReqIF file.</param>
		public CTTReqIFLoadFailedException(string filename) : base(ErrorMessage) {
			Filename = filename;
		}

		/// <inheritdoc />
		/// <param name="filename">Filename for the failed ReqIF file.</param>
		public CTTReqIFLoadFailedException(Exception innerException, string filename) : base(ErrorMessage, innerException) {
			Filename = filename;
		}

		/// <summary>
		/// Gets or sets the ReqIF file name.
		/// </summary>
		public string Filename { get; set; }

		/// <summary>
		/// Gets the service response error for this exception.
		/// </summary>
		/// <param name="session">Client session that caused the exception.</param>
		/// <returns><see cref="CTTServiceError"/></returns>
		public virtual CTTServiceError GetResponseError(CTTReqIFSession session) {
			// The brief message goes to the client and the detail, which names the file and user,
			// is for the logs.
			string briefMessage = this.Message + " " + CTTServiceError.SeeLogsMsg;
			// The session must have a client context, or building the message throws.
			string detailMessage = $"Cannot load {this.Filename} into cache for the '{session.ClientContext.Username}' user. {this.Message} {this.InnerException?.Message ?? ""}";
			return new CTTServiceError(briefMessage, detailMessage);
		}
	}

	/// <summary>
	/// Exception indicating that a ReqIF File was provided without any ReqIF data.
	/// </summary>
	public class CTTReqIFUnsupportedFileException : CTTReqIFLoadFailedException {

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="originalFilename">Filename of the provided file.</param>
		public CTTReqIFUnsupportedFileException(string originalFilename) : base(originalFilename) { }

		/// <inheritdoc/>
		public override CTTServiceError GetResponseError(CTTReqIFSession session) {
			string briefMessage = this.Message + " " + CTTServiceError.SeeLogsMsg;
			// File name may be null here, so it is printed as an empty string.
			string detailMessage = $"{this.Message} Failed to load ReqIF file {Filename ?? ""} into cache for user {session.ClientContext.Username}. The provided file {Filename ?? ""} did not contain any ReqIF data.";
			return new CTTServiceError(briefMessage, detailMessage);
		}
	}
}
