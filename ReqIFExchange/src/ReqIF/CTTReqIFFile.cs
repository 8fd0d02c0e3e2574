using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.ReqIF.Sanitizer;
using ReqIFSharp;
using System;
using System.Collections.Generic;
using System.IO;

namespace ReqIFExchange.ReqIF {
	/// <summary>
	/// ReqIF serialized file that has the potential to be sanitized. Parsing the file will yield objects made up of the types in the <see href="https://www.nuget.org/packages/ReqIFSharp">ReqIFSharp NuGet package</see>.
	/// </summary>
	public class CTTReqIFFile : ITTReqIFFile {

		/// <summary>
		/// Prepopulated log for more friendly communication of messages encountered while parsing the ReqIF file.
		/// </summary>
		public CTTReqIFImportLog FileMessages { get; } = new CTTReqIFImportLog();

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="filePath">Absolute path to the ReqIF file.</param>
		public CTTReqIFFile(string filePath) {
			FilePath = filePath;
		}

		/// <inheritdoc />
		public string FilePath { get; private set; }

		
		/// <inheritdoc />
		public IEnumerable<ReqIFSharp.ReqIF> Load() {
			// Parse and sanitize the ReqIF file
			try {
				// Sanitizing runs first because it works on the file at FilePath, which is then
				// deserialized from the same path.
				CTTReqIFSanitizerManager sanitizerManager = new CTTReqIFSanitizerManager(FilePath, FileMessages);
				sanitizerManager.Sanitize();

				ReqIFDeserializer reqifDeserializer = new ReqIFDeserializer();
				return reqifDeserializer.Deserialize(FilePath);
			} catch(Exception e) {
				// Every failure, including sanitizer errors, is wrapped with only the file name so
				// messages do not reveal the directory.
				throw new CTTReqIFLoadFailedException(e, Path.GetFileName(FilePath));
			}
		}
	}
}
