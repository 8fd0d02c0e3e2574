using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELROBEXDotNetCore.IO;
using ReqIFExchange.ReqIF;
using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.Session;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF
{
    /// <summary>
    /// A class for constructing a CTTReqIFDocument class from a ReqIF directory.
    /// </summary>
    public class CTTReqIFLoader
    {
        /// <summary>
        /// Gets the set of ReqIF file extensions including the dot used to identify a ReqIF file.
        /// </summary>
        public static readonly ISet<string> ReqIFFileExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ".reqif",
            ".xml"
        };

        /// <summary>
        /// Gets the ReqIF directory.
        /// </summary>
        private readonly string reqIFDirectory;

        /// <summary>
        /// Gets the names of the ReqIF files found in the ReqIF directory.
        /// </summary>
        private readonly HashSet<string> reqIFFiles;

        /// <summary>
        /// Gets the reqIFCache.
        /// </summary>
        private readonly ITTReqIFSessionCache reqIFCache;

        /// <summary>
        /// Initializes a new instance of the <see cref="CTTReqIFLoader"/> class.
        /// </summary>
        /// <param name="reqIFDirectory">
        /// The directory to search for ReqIF documents.
        /// </param>
        /// <param name = "reqIFCache"> The reqifcache.</param>
        public CTTReqIFLoader(string reqIFDirectory, ITTReqIFSessionCache reqIFCache)
        {
            // The directory is checked once here; files added or removed later are not seen,
            // because the file set is built only in this constructor.
            if (!Directory.Exists(reqIFDirectory))
            {
                throw new ArgumentException("The ReqIF directory does not exist.", "reqIFDirectory");
            }

            this.reqIFDirectory = reqIFDirectory;
            this.reqIFCache = reqIFCache;

            // Only files whose extension is in ReqIFFileExtensions are kept, compared without
            // regard to case, so "A.REQIF" and "b.xml" both count.
            List<string> allFiles = CTTDirectory.GetFiles(this.reqIFDirectory, ReqIFFileExtensions);

            reqIFFiles = new HashSet<string>(allFiles.Count);
            foreach (string filepath in allFiles)
            {
                // Only the bare file name is stored, so two files with the same name in different
                // subfolders collapse into one entry, and GetDocument later resolves the name
                // against the top directory.
                reqIFFiles.Add(Path.GetFileName(filepath));
            }
        }

        /// <summary>
        /// Gets the set of ReqIF files found in the ReqIF directory.
        /// </summary>
        public ISet<string> ReqIFFiles
        {
            get
            {
                return this.reqIFFiles;
            }
        }

        /// <summary>
        /// Gets or sets the original filename.
        /// </summary>
        public string OriginalFilename { get; set; }

        /// <summary>
        /// Gets the reqif data source.
        /// </summary>
        /// <param name = "inReqIFDirectory">The in req IF directory.</param>
        /// <param name = "inReqIFCache">The in req IF cache.</param>
        public static ITTReqIFDataSource GetReqIFDataSource(
            string inReqIFDirectory,
            ITTReqIFSessionCache inReqIFCache)
        {
            CTTReqIFLoader loader = new(inReqIFDirectory, inReqIFCache);

            // Any load failure in GetAllDocuments propagates out of here as
            // CTTReqIFLoadFailedException; nothing is aggregated on failure.
            List<ITTReqIFDataSource> allSources = loader.GetAllDocuments().Cast<ITTReqIFDataSource>().ToList();

            // When no import data is set, the aggregate gets an empty file name rather than null.
            return new CTTReqIFDataAggregateSource(allSources, inReqIFCache.ImportData?.ReqIFFileName ?? string.Empty);
        }

        /// <summary>
        /// Parses the ReqIF Files on disk and returns a CTTReqIFDocument for each parsed ReqIF.
        ///
        /// Will return an empty list if no docuemnts were found.
        /// </summary>
        /// <exception cref="CTTReqIFLoadFailedException">
        /// A CTTReqIFLoadFailedException will be thrown if an error occurs trying to read or parse the ReqIF file, or if the CTTReqIFDocument cannot be created.
        /// </exception>
        public List<CTTReqIFDocument> GetAllDocuments()
        {
            // A file listed in ReqIFFiles always passes GetDocument's membership check, but the
            // result can still be null if the file yields no ReqIF, and that null is added to the
            // list.
            List<CTTReqIFDocument> reqIFDocuments = new(ReqIFFiles.Count);

            foreach (string reqIFFilename in ReqIFFiles)
            {
                reqIFDocuments.Add(GetDocument(reqIFFilename));
            }

            return reqIFDocuments;
        }

        /// <summary>
        /// Discovers the ReqIF files at return paths to the files within the ReqIF directory,
        /// checks that there are ReqIF files available to load and loads the ReqIF documents into cache.
        /// </summary>
        /// <returns>A list of CTTReqIFLoadFailedException that should be handled by the caller.</returns>
        public List<CTTReqIFLoadFailedException> LoadAllReqIFFilesIntoCache()
        {
            var discoveryExceptions = new List<CTTReqIFLoadFailedException>();

            // Check that the ReqIF Discovery found files
            if (!ReqIFFiles.Any())
            {
                // An empty folder is reported as an unsupported file under OriginalFilename, which
                // may be null if the caller never set it.
                discoveryExceptions.Add(new CTTReqIFUnsupportedFileException(this.OriginalFilename));
            }
            else
            {
                // Loads the ReqIF file into the cache
                foreach (var filename in ReqIFFiles)
                {
                    // Each file is tried on its own so one bad file does not stop the rest from
                    // loading; only CTTReqIFLoadFailedException is caught, and any other exception
                    // still escapes.
                    try
                    {
                        // The return value is ignored; the call is made for its side effect of
                        // filling the cache.
                        this.GetDocument(filename);
                    }
                    catch (CTTReqIFLoadFailedException exception)
                    {
                        discoveryExceptions.Add(exception);
                    }
                }
            }

            return discoveryExceptions;
        }

        /// <summary>
        /// Gets the document with the specific ReqIF filename.
        ///
        /// Will return null if the document was not found.
        /// </summary>
        /// <param name="reqIFFilename">The name of the ReqIF file.</param>
        /// <exception cref="CTTReqIFLoadFailedException">
        /// A CTTReqIFLoadFailedException will be thrown if an error occurs trying to read or parse the ReqIF file, or if the CTTReqIFDocument cannot be created.
        /// </exception>
        public CTTReqIFDocument GetDocument(string reqIFFilename)
        {
            CTTReqIFDocument reqIFDocument = null;

            // Names not found in the folder scan return null without touching the cache or the
            // disk.
            if (this.reqIFFiles.Contains(reqIFFilename))
            {
                // Search in cache before loading
                reqIFDocument = this.reqIFCache.GetReqIFDocument(new CTTReqIFDocumentSessionIdentifier(reqIFFilename));

                // A cache hit skips the disk entirely, so changes to the file after the first load
                // are not picked up in this session.
                if (reqIFDocument == null)
                {
                    string fileToLoad = Path.Combine(this.reqIFDirectory, reqIFFilename);

                    ITTReqIFFile reqIFFile = this.CreateReqIFFile(fileToLoad);

                    IEnumerable<ReqIFSharp.ReqIF> reqIFs = reqIFFile.Load();
                    // If a file yields several ReqIF roots, each is cached under the same file
                    // name identifier and only the last one is returned; if it yields none, null
                    // is returned.
                    foreach (ReqIFSharp.ReqIF reqIF in reqIFs)
                    {
                        // Wrap each ReqIF in a CTTReqIFDocument
                        reqIFDocument = new CTTReqIFDocument(reqIF, this.reqIFDirectory, reqIFFilename, reqIFFile.FileMessages);

                        // Store the reqif document in cache
                        this.reqIFCache.AddReqIFDocument(reqIFDocument);
                    }
                }
            }

            return reqIFDocument;
        }

        /// <summary>
        /// Creates the req if file.
        /// </summary>
        /// <param name = "filePath">The file path.</param>
        protected virtual ITTReqIFFile CreateReqIFFile(string filePath)
        {
            // Virtual so a derived loader can supply a different ITTReqIFFile, for example one
            // that reads from memory.
            return new CTTReqIFFile(filePath);
        }
    }
}
