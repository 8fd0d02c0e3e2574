/*
 * Builds a ReqIF mapping file as a background job. A comms object is created from the configured
 * server info and the auth token, and it is used to fill the server data lookups. A pre-mapping
 * lookup is then chosen: a default one, or one loaded from a previous mapping when
 * PreviousImportMappingId is set. The mapping generator runs over the ReqIF data under the job's
 * cancellation token and reports progress into the job status, and the mapping is written as YAML
 * to a uniquely named file in the working directory. Failures are returned as error results with
 * distinct status codes rather than thrown.
 */
using PELROBEXDotNetCore;
using BelveNor.Utility;
using Microsoft.Extensions.Logging;
using ReqIFExchange.Jobs.Results;
using ReqIFExchange.Properties;
using ReqIFExchange.ReqIF;
using ReqIFExchange.ReqIF.Mapping;
using ReqIFExchange.ReqIF.Mapping.DefaultPreMapping;
using ReqIFExchange.ReqIF.Mapping.PreviousPreMapping;
using ReqIFExchange.RPC;
using System;
using System.IO;
using System.Threading.Tasks;

namespace ReqIFExchange.Jobs
{
    public class CTTGenerateMappingsJobParams
    {
        public CTTGenerateMappingsJobParams
        (
            ITTReqIFDataSource reqIFData,
            ITTReqIFServiceConfiguration configuration,
            string pelrobexAuthToken,
            string workingDirectory,
            ILogger logger,
            CTTServerDataLookup serverDataLookup,
            uint? previousImportMappingId = null
         )
        {
            ReqIFData = reqIFData;
            Configuration = configuration;
            AuthToken = pelrobexAuthToken; // implicit typecast
            WorkingDirectory = workingDirectory;
            Logger = logger;
            ServerDataLookup = serverDataLookup;
            // Null means there is no earlier mapping, so GetMappingLookup falls back to the
            // default lookup built from server data.
            PreviousImportMappingId = previousImportMappingId;
        }

        /// <summary>
        /// Gets the data that has been loaded from the ReqIF files or database.
        /// </summary>
        public ITTReqIFDataSource ReqIFData { get; }
        public ITTReqIFServiceConfiguration Configuration { get; }
        public CTTRPCToken AuthToken { get; }
        public string WorkingDirectory { get; }
        public ILogger Logger { get; }

        /// <summary>
        /// Gets or sets the identifier to select a previous mapping data.
        /// </summary>
        public uint? PreviousImportMappingId { get; }

        public CTTServerDataLookup ServerDataLookup { get; }
    }

    public class CTTGenerateMappingsJob : CTTJobBase
    {
        private readonly CTTGenerateMappingsJobParams jobParams;

        public CTTGenerateMappingsJob(CTTGenerateMappingsJobParams jobParams) : base("generate mappings")
        {
            this.jobParams = jobParams;
        }

        /// <summary>
        /// The inner try catches every exception from generation and file writing. So the outer
        /// catch is reached mainly when populating the lookups fails, which is reported as a server
        /// communication failure with RPCDLL_FAIL.
        /// </summary>
        public async override Task<ITTJobResult> RunAsync()
        {
            ITTJobResult jobResult = null;

            // Create PELROBEX-NetworkDotNet service component to make it available when retrieving data of an older
            // import for pre-mapping and validation.
            var commService = new CTTReqIFComms(jobParams.Configuration.PELROBEXServerInfo);
            // The token must be set before EnsureAllLookupsPopulated uses the comms object to
            // query the server.
            commService.AuthToken = jobParams.AuthToken;
            try
            {
                // The lookups are filled first because both the mapping lookup and the generator
                // read from this shared ServerDataLookup.
                jobParams.ServerDataLookup.EnsureAllLookupsPopulated(commService);

                try
                {
                    var mappingLookup = await GetMappingLookup(jobParams.AuthToken.GetProjectUUID());
                    var gen = new CTTReqIFMappingGenerator(mappingLookup, jobParams.ServerDataLookup);
                    gen.ProgressChanged += Generator_ProgressChanged;
                    // The token comes from the job manager, which cancels it on CancelJob, on
                    // disposal and when ActiveJobLimit is exceeded. Generation then ends with
                    // OperationCanceledException.
                    var mapping = gen.Generate(jobParams.ReqIFData, CancellationToken);

                    var outputFile = WriteMappingFile(mapping);
                    jobResult = new CTTGenerateMappingJobResult(outputFile);
                }
                catch (OperationCanceledException)
                {
                    string message = "Generating the ReqIF mapping file was canceled.";
                    jobParams.Logger.LogInformation(message);

                    // Every cancellation, whether explicit or caused by the time limit, is
                    // reported to the client with the Timeout status.
                    jobResult = new CTTErrorJobResult(new Controllers.Results.CTTServiceError(message, null, CmdStatus.Timeout));
                }
                catch (Exception ex)
                {
                    string message = "Cannot create the ReqIF mapping file.";
                    jobParams.Logger.LogError(ex, message);
                    jobResult = new CTTErrorJobResult(message, ex, CmdStatus.API_FAIL);
                }
            }
            catch (Exception ex)
            {
                string message = $"The {Properties.Resources.ReqIFServiceName} cannot communicate with the {PELROBEXDotNetCore.Resources.PELROBEXProductName} Server.";
                jobParams.Logger.LogError(ex, message);
                jobResult = new CTTErrorJobResult(message, ex, CmdStatus.RPCDLL_FAIL);
            }

            return jobResult;
        }

        /// <summary>
        /// Without a previous ID, the default lookup is built from server data for the project.
        /// With one, the stored mapping with that ID is loaded through the service configuration
        /// for the same project.
        /// </summary>
        private async Task<ITTPreMappingLookup> GetMappingLookup(string projectUUID)
        {
            ITTPreMappingLookup mappingLookup = null;
            
            // no previous data for new generation of thi mapping
            if (!jobParams.PreviousImportMappingId.HasValue)
                mappingLookup = await CTTDefaultMappingLookup.CreateDefaultMappingLookup(jobParams.ServerDataLookup, projectUUID);
            else // given previous mapping configuration data
                mappingLookup = await CTTPreviousMappingLookup.CreatePreviousMappingLookup(jobParams.Configuration, jobParams.ServerDataLookup, jobParams.AuthToken.GetProjectUUID(),
                    jobParams.PreviousImportMappingId ?? throw new ArgumentException("Previous mapping identifier must not be null."));

            return mappingLookup;
        }

        private string WriteMappingFile(CTTReqIFMapping mapping)
        {
            var fileName = GenerateMappingFileName();
            // File.Create overwrites any existing file. The using block closes the stream before
            // the path is returned, so the file is complete once the result exposes it.
            using (var file = File.Create(fileName))
            {
                mapping.WriteYAML(file);
            }
            
            return fileName;
        }

        private string GenerateMappingFileName()
        {
            // For example, a working directory of "/work" yields "/work/<new guid>.yaml". A fresh
            // GUID per call keeps jobs that share the directory from overwriting each other.
            var fileName = Guid.NewGuid().ToString() + ".yaml";
            return Path.Combine(jobParams.WorkingDirectory, fileName);
        }

        /// <summary>
        /// Each event replaces the whole status with a new Running status. UpdateStatus nulls the
        /// local reference, so the object cannot be changed after it is published.
        /// </summary>
        private void Generator_ProgressChanged(string message, uint itemsProcessed, uint totalItems)
        {
            var newStatus = new CTTJobStatus(message, itemsProcessed, totalItems, CTTJobStatus.RunStatus.Running);
            UpdateStatus(ref newStatus);
        }
    }
}
