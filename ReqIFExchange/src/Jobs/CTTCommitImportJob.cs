/*
 * Runs the commit phase of a ReqIF import as a background job. It makes sure the server data
 * lookup is populated, commits the staged data through an import committer, runs the injected
 * post-commit task, and turns the outcome into a job result. The committer and the post-commit
 * task both report progress to one handler, which turns each report into a running job status.
 * Every exception is caught, written as a fatal error to the import log, and returned as an error
 * or canceled result rather than rethrown.
 */
using System;
using System.Threading.Tasks;
using BelveNor.Utility;
using Microsoft.Extensions.Logging;
using ReqIFExchange.Jobs.Results;
using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.RPC;

namespace ReqIFExchange.Jobs
{
    public class CTTCommitImportJob : CTTJobBase
    {
        private readonly CTTCommitImportJobParams importParams;
        private readonly ITTPostCommitImportTask postImportTask;

        // Used to persist messages throughout the process. The final message is sent
        // as the overall status. This allows us to display the last phase of the
        // status since the import messages are retained throughout all the phases
        // of the import.
        private string persistedStatusMessages = string.Empty;

        public CTTCommitImportJob(CTTCommitImportJobParams importParams, ITTPostCommitImportTask postImportTask)
            : base("import")
        {
            this.importParams = importParams;

            this.postImportTask = postImportTask;
            // Subscribed in the constructor, so the post-commit task's progress reaches the same
            // handler as the committer's. When that task runs, persistedStatusMessages already
            // holds the committer's final message and is shown above each of its reports.
            postImportTask.ProgressChanged += ImportCommitter_ProgressChanged;
        }

        public override async Task<ITTJobResult> RunAsync()
        {
            ITTJobResult result = null;

            // Shared user-facing text for the error results; the detailed, label-substituted
            // message goes to the import log instead.
            string fatalErrorMessage = "Cannot import ReqIF data. See the import log for more information.";

            // Stays null until the lookup has been read, and the general catch block below allows
            // for that.
            PELROBEXDotNetCore.Fields.ITTFieldLabelLookup fieldLabelLookup = null;

            try
             {
                // Inside the try block, so a failed lookup ends in the import log and an error
                // result like any other failure.
                this.EnsureServerDataLookupIsPopulated();
                fieldLabelLookup = this.importParams.ServerDataLookup.FieldLabelLookup;

                // A new committer is created for each run, and its progress subscription is local
                // to this call.
                var importCommitter = new CTTImportComitter(this.importParams);
                importCommitter.ProgressChanged += ImportCommitter_ProgressChanged;

                await importCommitter.CommitDataAsync(this.CancellationToken);
                // Captured only after the commit succeeds, so every later progress report,
                // including those from the post-commit task, is prefixed with the committer's
                // final status.
                this.persistedStatusMessages = importCommitter.StatusMessage;

                await this.postImportTask.PerformPostCommitTaskAsync(this.importParams);

                result = new CTTReqIFValidateImportJobResult();
            }
            catch (OperationCanceledException)
            {
                this.importParams.ServiceLogger.LogInformation("The import was canceled.");
                // A cancellation is still recorded as a fatal entry in the import log, so the log
                // shows that nothing was imported.
                this.importParams.ImportLog.AddFatalError("The import was canceled.", MessageSource.HelixPELROBEX, MessageResolution.NotImported);
                result = new CTTCanceledJobResult("The import was canceled.");
            }
            catch (BelveNor.CTTRPCRequestException rpcE)
            {
                // The RPC message is passed through the label lookup before it is logged, so any
                // field names in it are rewritten into the labels users see.
                string errorMessage = fieldLabelLookup.ReplaceFieldLabelsInString(rpcE.Message);
                this.importParams.ImportLog.AddFatalError(errorMessage, MessageSource.HelixPELROBEX, MessageResolution.NotImported);
                this.importParams.ServiceLogger.LogError(rpcE, fatalErrorMessage);
                result = new CTTErrorJobResult(fatalErrorMessage, serverMessage: null, PELROBEXDotNetCore.CmdStatus.INDEX);
            }
            catch (CTTReqIFImportAbortException abortE)
            {
                string errorMessage = fieldLabelLookup.ReplaceFieldLabelsInString(abortE.Message);
                // An abort carries its own source and resolution, so these are logged as given
                // rather than the fixed defaults the other handlers use. It is not written to the
                // service logger.
                this.importParams.ImportLog.AddFatalError(errorMessage, abortE.ErrorSource, abortE.Resolution);
                result = new CTTErrorJobResult(fatalErrorMessage, serverMessage: null, PELROBEXDotNetCore.CmdStatus.NO_DOC_OR_COL);
            }
            catch (Exception e)
            {
                // The field labels are missing when their lookup is what failed.
                string errorMessage = fieldLabelLookup?.ReplaceFieldLabelsInString(e.Message) ?? e.Message;

                string userMsg = "Cannot import ReqIF data. " + errorMessage;
                this.importParams.ImportLog.AddFatalError(userMsg, MessageSource.HelixPELROBEX, MessageResolution.NotImported);
                this.importParams.ServiceLogger.LogError(e, "Cannot import ReqIF data.");

                // Unlike the other error results, this one also passes the raw exception message
                // as the server message.
                result = new CTTErrorJobResult(fatalErrorMessage, "Cannot import ReqIF data. " + e.Message, PELROBEXDotNetCore.CmdStatus.NO_DOC_OR_COL);
            }

            return result;
        }

        private void EnsureServerDataLookupIsPopulated()
        {
            var comms = new CTTReqIFComms(this.importParams.ServiceConfiguration.PELROBEXServerInfo) { AuthToken = (string)this.importParams.AuthToken };

            CTTServerDataLookup serverDataLookup = this.importParams.ServerDataLookup;
            // Only the last of the five flags is set; RunAsync reads FieldLabelLookup straight
            // after this call returns.
            serverDataLookup.EnsureLookupsPopulated(comms, false, false, false, false, true);
        }

        private void ImportCommitter_ProgressChanged(string message, uint itemsProcessed, uint totalItems)
        {
            // Example: with persisted text "Committed 10 items" and message "Running task", the
            // status reads both lines separated by a newline. While the commit itself runs, the
            // persisted text is empty and the message is shown alone.
            string currentMessage = string.Empty;
            if (!string.IsNullOrWhiteSpace(this.persistedStatusMessages))
            {
                currentMessage += this.persistedStatusMessages + "\n";
            }
            currentMessage += message;
            var status = new CTTJobStatus(currentMessage, itemsProcessed, totalItems, CTTJobStatus.RunStatus.Running);
            UpdateStatus(ref status);
        }
    }
}
