using BelveNor.Utility;
using Microsoft.Extensions.Logging;
using ReqIFExchange.MetaObjects;
using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.RPC;

namespace ReqIFExchange.Jobs
{
    /// <summary>
    /// Bundles everything a commit-import job needs so the job and its post-commit tasks can share
    /// one immutable set of inputs.
    /// </summary>
    public class CTTCommitImportJobParams
    {
        public CTTCommitImportJobParams
        (
            CTTImportMetaObjects metaObjects,
            ITTReqIFServiceConfiguration serviceConfiguration,
            ILogger logger, CTTReqIFImportLog importLog,
            string authToken,
            string esigID,
            CTTServerDataLookup serverDataLookup
        )
        {
            MetaObjects = metaObjects;
            ServiceConfiguration = serviceConfiguration;
            ServiceLogger = logger;
            ImportLog = importLog;

            // The string is converted to the token type through an implicit conversion, so a
            // malformed token surfaces here, at construction.
            AuthToken = authToken; // implicit typecast
            // May be empty when no electronic signature was supplied; it is stored as given.
            ESigID = esigID;

            ServerDataLookup = serverDataLookup;
        }

        /// <summary>
        /// Get the objects representing the ReqIF data about to been import.
        /// </summary>
        public CTTImportMetaObjects MetaObjects { get; }

        /// <summary>
        /// Get the service configuration to that the service is configured with.
        /// </summary>
        public ITTReqIFServiceConfiguration ServiceConfiguration { get; }

        /// <summary>
        /// Get the service logger with that the implementing service component is configured with.
        /// </summary>
        public ILogger ServiceLogger { get; }

        /// <summary>
        /// Gets the instance of the import object which holds all data of the former RIFExchangeImport.My_INFO_T structure aslso known as previous information
        /// </summary>
        public CTTReqIFImportLog ImportLog { get; }

        /// <summary>
        /// Gets the authentication token that is used (in reject mode) to create an PELROBEX job or authenticate the current operation.
        /// </summary>
        public CTTRPCToken AuthToken { get; }

        /// <summary>
        /// Gets the electronic signature ID provided by the user (optional).
        /// </summary>
        public string ESigID { get; }

        /// <summary>
        /// Shared lookup of server-side data; the same instance is handed on to later steps, so its
        /// populated state carries over.
        /// </summary>
        public CTTServerDataLookup ServerDataLookup { get; }

    }
}
