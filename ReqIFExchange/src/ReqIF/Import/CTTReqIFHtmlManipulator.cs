/*
 * Rewrites the `<object>` tags in ReqIF XHTML so the text can be stored in a destination field.
 * The markup is first stripped of tag namespace prefixes and parsed with HtmlAgilityPack. Each
 * object then either becomes an inline base64 `<img>` or is listed as a file to attach and
 * replaced by a `<span>` placeholder. Every referenced file is resolved under `rootDirectory` and
 * checked before use. Problems are written to the import log and to Serilog rather than thrown, so
 * a bad object is reported and processing goes on. `ConvertToPlainText` reuses the same object
 * handling and then keeps only the text.
 */
using HtmlAgilityPack;
using MimeTypes;
using ReqIFExchange.Properties;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;

namespace ReqIFExchange.ReqIF.Import
{
    /// <summary>
    /// Identifies a referenced file by its full path and MIME type. Equality and ordering both
    /// compare `FilePath` first and then `MimeType`.
    /// </summary>
    public struct CTTReqIFHtmlFileObject : IEquatable<CTTReqIFHtmlFileObject>, IComparable<CTTReqIFHtmlFileObject>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CTTReqIFHtmlFileObject"/> struct.
        /// </summary>
        /// <param name="filePath">The full filepath.</param>
        /// <param name="mimeType">Type of the MIME.</param>
        public CTTReqIFHtmlFileObject(string filePath, string mimeType)
        {
            FilePath = filePath;
            MimeType = mimeType;
        }
        /// <summary>
        /// Derives the MIME type from the file extension, so "C:\imports\a.png" gets "image/png".
        /// </summary>
        public CTTReqIFHtmlFileObject(string filePath)
        {
            FilePath = filePath;
            MimeType = MimeTypeMap.GetMimeType(Path.GetExtension(filePath));
        }

        public string FilePath { get; }
        public string MimeType { get; }

        /// <summary>
        /// Appends an extension only when the name has none and the MIME type is set and is not
        /// "application/octet-stream". For example, "diagram" with "image/png" becomes "diagram"
        /// plus the mapped png extension.
        /// </summary>
        public string GetFileNameWithExtension()
        {
            string filename = Path.GetFileName(FilePath);

            if (string.IsNullOrEmpty(Path.GetExtension(filename))
            && !string.IsNullOrWhiteSpace(MimeType)
            && MimeType != "application/octet-stream")
            {
                filename += MimeTypeMap.GetExtension(MimeType, false);
            }

            return filename;
        }

        #region Equatability implementation

        public bool Equals(CTTReqIFHtmlFileObject other) => FilePath.Equals(other.FilePath) && MimeType.Equals(other.MimeType);

        /// <summary>
        /// Sorts by path, and breaks ties between equal paths by MIME type.
        /// </summary>
        public int CompareTo(CTTReqIFHtmlFileObject other)
        {
            int result = FilePath.CompareTo(other.FilePath);
            if (result == 0)
            {
                result = MimeType.CompareTo(other.MimeType);
            }

            return result;
        }

        #endregion


        /// <inheritdoc />
        public override string ToString() => $"{Path.GetFileName(FilePath)} - {MimeType}";
    }

    public class CTTReqIFHtmlManipulator
    {
        private readonly CTTReqIFImportLog importLog;
        private readonly string rootDirectory = string.Empty;
        /// <summary>
        /// These MIME types are the only ones embedded inline. The set uses the default
        /// case-sensitive comparer, so "image/PNG" is not a match and is handled as an attachment.
        /// </summary>
        private static readonly IReadOnlyCollection<string> SupportedInlineImageTypes = new HashSet<string>()
        {
            "image/bmp", "image/gif", "image/png", "image/jpeg", "image/jpg"
            // Others are possible, but are not currently supported by most/all of our target systems.
        };

        private static ILogger logger = Log.ForContext<CTTReqIFHtmlManipulator>();

        public CTTReqIFHtmlManipulator(CTTReqIFImportLog importLog, string rootDirectory)
        {
            this.importLog = importLog;
            this.rootDirectory = rootDirectory;
        }


        /// <summary>
        /// The regex keeps groups 1 and 3 and drops the prefix, so "&lt;xhtml:object" becomes
        /// "&lt;object" and "&lt;/xhtml:object&gt;" becomes "&lt;/object&gt;". It does this for any
        /// prefixed tag, not only `object`. The returned list holds only files that were found
        /// under the root directory. The returned string is the modified document written back out.
        /// </summary>
        public (IList<CTTReqIFHtmlFileObject> objectFilesToProcess, string processedXHTML) ProcessObjectTags(string inXHTML, bool removeAllObjects = false, bool replaceRemovedWithFilename = true)
        {
            // HelixPELROBEX seems to give us some weird prefixes in the object tags which make it invalid xhtml.
            // This regex will find them and remove the object's namespace prefix so it is valid.
            string regex = "(<\\s*\\/?)\\s*([\\w-]+):(\\w+)";
            string corrected = Regex.Replace(inXHTML, regex, "$1$3");

            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(corrected);
            List<CTTReqIFHtmlFileObject> fileObjects = new List<CTTReqIFHtmlFileObject>();
            IEnumerable<HtmlNode> objectNodes = doc.DocumentNode.Descendants("object");
            if (objectNodes != null)
            {
                // Iterates over a snapshot, because `ProcessSingleObjectNode` swaps nodes out of
                // the tree while the loop runs.
                foreach (HtmlNode objectNode in objectNodes.ToList())
                {
                    ProcessSingleObjectNode(objectNode, removeAllObjects, ref fileObjects, replaceRemovedWithFilename);
                }
            }

            return (fileObjects, doc.DocumentNode.WriteContentTo());
        }

        /// <summary>
        /// Forces `removeAllObjects`, so every object becomes a `&lt;span&gt;` holding its file
        /// name (or an empty one) before the text is taken. Line breaks are removed without adding
        /// a space, so "&lt;p&gt;a&lt;/p&gt;\n&lt;p&gt;b&lt;/p&gt;" gives "ab". Entities are
        /// decoded last, so "&amp;amp;" comes out as "&amp;".
        /// </summary>
        public (IList<CTTReqIFHtmlFileObject> objectFilesToProcess, string processedXHTML) ConvertToPlainText(string inXHTML, bool replaceRemovedWithFilename = true)
        {
            string? plainText = null;
            var initialResult = ProcessObjectTags(inXHTML, true, replaceRemovedWithFilename);
            IList<CTTReqIFHtmlFileObject> filesToAddAsObjects = initialResult.objectFilesToProcess;
            string handledObjects = initialResult.processedXHTML;

            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(handledObjects);
            plainText = doc.DocumentNode.InnerText;
            plainText = plainText.Replace("\n", "").Replace("\r", "");
            plainText = HttpUtility.HtmlDecode(plainText);

            return (filesToAddAsObjects, plainText);
        }

        /// <summary>
        /// Uses the `type` attribute as the MIME type, or, when it is absent, a type derived from
        /// the `data` file name's extension. An unsupported type (or `removeAllObjects`) logs a
        /// warning, lists the file if it exists, and replaces the node with a `&lt;span&gt;`. A
        /// supported image becomes an inline `&lt;img&gt;`. An object with no usable `data` only
        /// logs an error and stays as it is.
        /// </summary>
        private void ProcessSingleObjectNode(HtmlNode nodeToProcess, bool removeAllObjects, ref List<CTTReqIFHtmlFileObject> filesToAddAsAttachments, bool replaceRemovedWithFilename = true)
        {
            // Process <object> tags.
            string mimeType = nodeToProcess.Attributes["type"]?.Value;
            // The data attribute is percent-decoded, so "%20" in a reference becomes a space in the
            // file name, while a plus sign stays a plus sign.
            string? filename = nodeToProcess.Attributes["data"]?.Value is string data ? Uri.UnescapeDataString(data) : null;
            if (!string.IsNullOrEmpty(filename))
            {
                if (mimeType == null)
                {
                    mimeType = MimeTypeMap.GetMimeType(Path.GetExtension(filename));
                }

                if (removeAllObjects || !SupportedInlineImageTypes.Contains(mimeType))
                {
                    // Rewrite this node as a file reference
                    string warningMessage = "";
                    if (removeAllObjects)
                    {
                        warningMessage = $"'{filename}' file cannot be embedded in the destination field and will be added as an item attachment instead.";
                    }
                    else
                    {
                        warningMessage = $"'{filename}' file with a mime type of '{mimeType}' cannot be embedded as an inline image and will be added as an item attachment instead. " +
                             "Only the following image types are supported as inline: bmp, gif, png, jpeg."; // Not 'JPG'. Technically 'image/JPG' isn'f even a valid mime type, but includes a handler for some reason.
                    }

                    // The warning is logged even when the file is later not found; in that case
                    // `VerifyFileExists` adds its own error as well.
                    importLog.AddWarning(warningMessage, MessageSource.HelixPELROBEX, MessageResolution.AutoCorrected);

                    // The file is listed for attachment only if it lies under the root directory
                    // and exists; the placeholder replacement below happens either way.
                    if (VerifyFileExists(filename, out string fullPath))
                    {
                        filesToAddAsAttachments.Add(new CTTReqIFHtmlFileObject(fullPath, mimeType));
                    }

                    // The file name is HTML-encoded, so a name such as "a<b.pdf" cannot add markup
                    // to the output.
                    if (replaceRemovedWithFilename)
                    {
                        // Replace with the filename (may not be essential)
                        ReplaceNode(nodeToProcess, $"<span>{HttpUtility.HtmlEncode(filename)}</span>");
                    }
                    else
                    {
                        ReplaceNode(nodeToProcess, $"<span></span>");
                    }
                }
                else
                {
                    // Attempt to embed as a inline base64data image.
                    string? dataUri = ConvertFileToBase64data(filename, mimeType);

                    string heightText = nodeToProcess.Attributes["height"]?.Value;
                    string widthText = nodeToProcess.Attributes["width"]?.Value;
                    // The height and width values are re-encoded before being put into the new
                    // tag, and an absent attribute leaves an empty string.
                    string height = heightText != null ? $"height=\"{HttpUtility.HtmlAttributeEncode(heightText)}\"" : "";
                    string width = widthText != null ? $"width=\"{HttpUtility.HtmlAttributeEncode(widthText)}\"" : "";

                    // When no data URI could be built, the `<object>` node is left unchanged, and
                    // the errors have already been logged.
                    if (dataUri != null)
                    {
                        ReplaceNode(nodeToProcess, $"<img src={dataUri} {height} {width}/>");
                    }
                }
            }
            else
            {
                // Lists every attribute as name=value pairs so the log shows what the tag did
                // contain.
                string attributeContent = string.Join(",", nodeToProcess.Attributes.Select(x => x.Name + "=" + x.Value));
                importLog.AddError("<object> tag in XHTML AttributeValue does not have a 'data' attribute. Attributes: " + attributeContent, MessageSource.ReqIfFile, MessageResolution.NotImported);
            }
        }

        /// <summary>
        /// `GetFullPath` resolves ".." segments before the prefix check, and the root is given a
        /// trailing separator so that sibling folders do not pass. For example, with root
        /// "/imports/a" the reference "../ab/x.png" resolves to "/imports/ab/x.png", which fails
        /// the "/imports/a/" prefix. When the root is empty, the prefix is empty and the check
        /// passes for every path.
        /// </summary>
        private bool VerifyFileExists(string filename, out string fullPath)
        {
            bool result = false;
            fullPath = null;
            string joinedFilename = Path.Combine(rootDirectory, filename);
            string fullName = Path.GetFullPath(joinedFilename);
            string rootPrefix = string.IsNullOrEmpty(rootDirectory) || Path.EndsInDirectorySeparator(rootDirectory)
                ? rootDirectory
                : rootDirectory + Path.DirectorySeparatorChar;
            // A rooted `filename` makes `Path.Combine` return it as it is, so such a path passes
            // only if it already lies under the root.
            if (!fullName.StartsWith(rootPrefix))
            {
                logger.Error("'{filename}' file references a file path '{filepath}' outside the import directory and will not be imported.", filename, fullName);
                string message = $"'{filename}' file references a file path outside the import directory and will not be imported.";
                importLog.AddError(message, MessageSource.HelixPELROBEX, MessageResolution.NotImported);
            }
            else if (!File.Exists(fullName))
            {
                logger.Error("'{filename}' file at '{filepath}' was not found and cannot be imported.", filename, fullName);
                string message = $"'{filename}' file was not found and cannot be imported.";
                importLog.AddError(message, MessageSource.ReqIfFile, MessageResolution.NotImported);
            }
            else
            {
                result = true;
                fullPath = fullName;
            }

            return result;
        }

        /// <summary>
        /// The old node's children are moved into the replacement, so content nested inside
        /// `&lt;object&gt;` is kept. On any failure the error is logged and the original node stays
        /// in place.
        /// </summary>
        private void ReplaceNode(HtmlNode nodeToReplace, string replacementHtml)
        {
            try
            {
                HtmlNodeCollection myChildNodes = nodeToReplace.ChildNodes;
                HtmlNode replacementNode = HtmlNode.CreateNode(replacementHtml);
                replacementNode.AppendChildren(myChildNodes);
                nodeToReplace.ParentNode.ReplaceChild(replacementNode, nodeToReplace);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "An error occurred when attempting to modify the HTML structure. Failed to replace tag at {NodeToReplaceXPath} with {replacementHtml}.", nodeToReplace.XPath, replacementHtml);
                string message = "An error occurred when attempting to modify the HTML structure. Ask your administrator to check the " + Resources.ReqIFServiceName + " log for information.";
                importLog.AddError(message, MessageSource.HelixPELROBEX, MessageResolution.NoChange);
            }
        }

        /// <summary>
        /// Produces a data URI such as "data:image/png;base64,..." built from the whole file. It
        /// returns null when the path check fails or when reading the file throws.
        /// </summary>
        private string? ConvertFileToBase64data(string filename, string? mimeType)
        {
            string base64data = null;
            if (VerifyFileExists(filename, out string fullPath))
            {
                try
                {
                    string binDataAsb64 = Convert.ToBase64String(File.ReadAllBytes(fullPath));
                    base64data = "data:" + mimeType + ";base64," + binDataAsb64;
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "Cannot import the '{filename}' file. An error occurred when attempting to read '{fullPath}' from disk", filename, fullPath);
                    string message = $"Cannot import the '{filename}' file. An error occurred when attempting to read the file from disk. Ask your administrator to check the {Resources.ReqIFServiceName} log for information.";
                    importLog.AddError(message, MessageSource.HelixPELROBEX, MessageResolution.NotImported);
                }
            }

            return base64data;
        }
    }
}
