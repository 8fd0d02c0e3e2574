/*
 * Commits the prepared import objects to the server in six fixed stages: menu items, requirements,
 * documents, attachments, document entries and then links. CommitDataAsync builds one comms object
 * from the job parameters and passes it, with the cancellation token, to each stage in that order.
 * Document entries are only sent for documents that finished with a valid record ID, so documents
 * must be committed before their entries. Every stage reports through one shared inner progress
 * emitter, whose events are reformatted with the running status summary and the current stage
 * number and raised again as ProgressChanged. Per-item failures go to the import log, while a menu
 * item failure aborts the whole commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PELROBEXDotNetCore.Constants;
using PELROBEXDotNetCore.Fields;
using PELROBEXDotNetCore.Fields.Menus;
using PELROBEXNetworkDotNet;
using BelveNor.JsonTypes.RPC;
using BelveNor.JsonTypes.RPC.Links;
using BelveNor.Responses;
using BelveNor.Utility;
using Newtonsoft.Json;
using ReqIFExchange.Jobs;
using ReqIFExchange.MetaObjects;
using ReqIFExchange.RPC;

namespace ReqIFExchange.ReqIF.Import
{
   public class CTTImportComitter : ITTProgressEmitter
   {
      /// <summary>
      /// Total passed with every progress event, so it must equal the number of stages run in
      /// CommitDataAsync.
      /// </summary>
      private const uint TotalStageCount = 6;

      private readonly CTTCommitImportJobParams importParams;
      /// <summary>
      /// Shared by every stage and handed to the comms calls so they can report per-item progress;
      /// several stages return its ProcessedItemCount as their result.
      /// </summary>
      private readonly CTTRPCAsyncItemProgressEmitter progressEmitter = new CTTRPCAsyncItemProgressEmitter();

      /// <summary>
      /// One-based index of the running stage, read by Importer_ProgressChanged and advanced by
      /// CommitDataAsync before each stage.
      /// </summary>
      private uint currentStage = 1;

      //
      // ITTProgressEmitter
      //
      public event ProgressEventHandler ProgressChanged;

      /// <summary>
      /// Grows by one line per finished stage, for example "Menu Items: 3" followed by a
      /// requirements line, and is prefixed to every later progress message.
      /// </summary>
      public string StatusMessage { get; private set; }

      public CTTImportComitter(CTTCommitImportJobParams importParams)
      {
         this.importParams = importParams;

         // Subscribed once, so every inner progress event is forwarded for the whole life of this
         // object.
         this.progressEmitter.ProgressChanged += Importer_ProgressChanged;
      }

      /// <summary>
      /// Stages run strictly in sequence. Cancellation or a menu item failure throws out of the
      /// stage in progress, so later stages never run and StatusMessage only covers the stages that
      /// finished.
      /// </summary>
      public async Task CommitDataAsync(CancellationToken cancellationToken)
      {
         var comms = new CTTReqIFComms(importParams.ServiceConfiguration.PELROBEXServerInfo)
         {
            AuthToken = importParams.AuthToken,
            ESigID = importParams.ESigID
         };

         // Final check to make sure data from RPC calls we rely on to commit data is ready
         importParams.ServerDataLookup.EnsureLookupsPopulated(comms, false, false, false, false, true);
         // Read after the lookups are populated, because its labels are used in the status lines
         // below.
         var fieldLabelLookup = importParams.ServerDataLookup.FieldLabelLookup;

         // Set back to 1 so that a repeated call starts the stage count again.
         currentStage = 1;
         var committedItemCount = CreateMissingMenuItems(comms, cancellationToken);
         StatusMessage = $"Menu Items: {committedItemCount}";

         ++currentStage;
         committedItemCount = CommitRequirements(comms, cancellationToken);
         StatusMessage += $"\n{fieldLabelLookup.Requirements_UP}: {committedItemCount}";

         ++currentStage;
         committedItemCount = CommitDocuments(comms, cancellationToken);
         StatusMessage += $"\n{fieldLabelLookup.Documents_UP}: {committedItemCount}";

         ++currentStage;
         committedItemCount = await CommitAllCoreItemAttachmentsAsync(comms, cancellationToken);
         StatusMessage += $"\nAttachments: {committedItemCount}";

         ++currentStage;
         committedItemCount = CommitDocumentNodes(comms, cancellationToken);
         StatusMessage += $"\n{fieldLabelLookup.RequirementDocuments_US} Entries: {committedItemCount}";

         ++currentStage;
         committedItemCount = await CommitLinksAsync(comms, cancellationToken);
         StatusMessage += $"\nLinks: {committedItemCount}";
      }

      /// <summary>
      /// For message "Links", 4 processed and a total of 10, this gives "Importing Links: 4/10";
      /// when the total is 0 the "/total" part is left off. Any status summary is then placed on
      /// the lines above it.
      /// </summary>
      private void Importer_ProgressChanged(string message, uint itemsProcessed, uint totalItems)
      {
         var formattedMessage = $"Importing {message}: {itemsProcessed}";
         if (totalItems > 0)
         {
            formattedMessage += $"/{totalItems}";
         }

         if (!string.IsNullOrWhiteSpace(StatusMessage))
         {
            formattedMessage = formattedMessage.Insert(0, $"{StatusMessage}\n");
         }

         ProgressChanged.Invoke(formattedMessage, currentStage, TotalStageCount);
      }

      /// <summary>
      /// Creates any menu items which must be created on this instance on demand.
      /// </summary>
      /// <returns>
      /// The number of menu items that were created
      /// </returns>
      private int CreateMissingMenuItems(CTTReqIFComms comms, CancellationToken cancellationToken)
      {
         // Each entry's key is the record ID of a menu and its value holds the items to create in
         // that menu.
         var pendingMenus = importParams.MetaObjects.GetPendingMenus();
         // The total across all menus is summed first, so the progress total is known before any
         // item is created.
         uint totalItems = 0;
         foreach (var pendingMenu in pendingMenus)
         {
            totalItems += (uint)pendingMenu.Value.Count;
         }

         progressEmitter.EmitStatus("Menu Items", 0, totalItems);

         int creationCountThisCall = 0;
         foreach (var pendingMenu in pendingMenus)
         {
            cancellationToken.ThrowIfCancellationRequested();

            try
            {
               // The number of items returned by the server for this menu becomes this step's
               // progress increment.
               creationCountThisCall = comms.CreateMenuItems(pendingMenu.Key, pendingMenu.Value).Count;
            }
            catch (CTTALMRequestException ex)
            {
               // Notify user a menu item coould not be created and any items using
               // menu items will not be imported
               creationCountThisCall = pendingMenu.Value.Count;
               // Lists the name of every pending item in the menu, since the whole batch is
               // treated as failed.
               string errorMessage = $"Failed to create menu items '{string.Join(",", pendingMenu.Value.Select(x => x.Name))}' for the menu with record ID {pendingMenu.Key}. Items using these menu items were not imported. {ex.Message}";
               importParams.ImportLog.AddError(errorMessage, MessageSource.HelixPELROBEX, MessageResolution.NotImported);

               // Rethrown as an abort, so no requirements, documents, attachments, entries or
               // links are committed after a menu item failure.
               throw new CTTReqIFImportAbortException("Failed to create menu items.", ex)
               {
                  ErrorSource = MessageSource.HelixPELROBEX,
                  Resolution = MessageResolution.NotImported
               };
            }

            progressEmitter.EmitStatus((uint)creationCountThisCall);
         }

         // Returns the emitter's processed count for this stage rather than a local tally.
         return (int)progressEmitter.ProcessedItemCount;
      }

      private int CommitRequirements(CTTReqIFComms comms, CancellationToken cancellationToken)
      {
         var pendingRequirements = importParams.MetaObjects.GetRequirements();
         progressEmitter.EmitStatus(importParams.ServerDataLookup.FieldLabelLookup.Requirements_UP, 0, (uint)pendingRequirements.Count);

         // The comms call reports per-item progress itself through the shared emitter.
         CTTRPCAggregateCoreItemResults results = comms.CreateRequirements(pendingRequirements, cancellationToken, progressEmitter);
         // Failures identify items by index, so the list is cast to the common interface in the
         // same order that the items were sent.
         ReportCoreItemErrors(pendingRequirements.Cast<ITTMetaCoreItem>().ToList(), results);

         // Only successful creations are counted; each failure has already been logged.
         return results.CreationSuccesses.Count;
      }

      private int CommitDocuments(CTTReqIFComms comms, CancellationToken cancellationToken)
      {
         var pendingDocuments = importParams.MetaObjects.GetRequirementDocuments();
         progressEmitter.EmitStatus(importParams.ServerDataLookup.FieldLabelLookup.Documents_UP, 0, (uint)pendingDocuments.Count);

         // Same flow as requirements, but for documents; their resulting status and record IDs
         // decide later which document entries are sent.
         CTTRPCAggregateCoreItemResults results = comms.CreateDocuments(pendingDocuments, cancellationToken, progressEmitter);
         ReportCoreItemErrors(pendingDocuments.Cast<ITTMetaCoreItem>().ToList(), results);

         return results.CreationSuccesses.Count;
      }

      private async Task<int> CommitAllCoreItemAttachmentsAsync(CTTReqIFComms comms, CancellationToken cancellationToken)
      {
         // The number of total files must be calced and the calc activity added to the UI prior to staring
         // the upload so the progress bar will have the correct value before it starts updating
         progressEmitter.EmitStatus("Attachments", 0, 0);

         // Requirement attachments are uploaded first and document attachments second, both
         // reporting into the same stage; errors are logged after each batch.
         var reqResults = await comms.UploadAllCoreItemAttachmentsAsync(importParams.MetaObjects.GetRequirements().Cast<ITTMetaCoreItem>(), cancellationToken, progressEmitter);
         ReportAttachmentUploadErrors(reqResults);

         var docResults = await comms.UploadAllCoreItemAttachmentsAsync(importParams.MetaObjects.GetRequirementDocuments().Cast<ITTMetaCoreItem>(), cancellationToken, progressEmitter);
         ReportAttachmentUploadErrors(docResults);

         // Covers the uploads of both batches.
         return (int)progressEmitter.ProcessedItemCount;
      }

      /// <summary>
      /// Each result pairs an item with its upload errors. Items with an empty error list are
      /// skipped, and each remaining item gets one log entry with its errors joined by commas.
      /// </summary>
      private void ReportAttachmentUploadErrors(IList<(ITTMetaCoreItem, IList<string>)> results)
      {
         foreach ((ITTMetaCoreItem metaCoreItem, IList<string> errors) in results)
         {
            if (errors.Any())
            {
               var pelrobexEntityName = importParams.ServerDataLookup.FieldLabelLookup.GetUpperCaseSingular(metaCoreItem.HALMEntityType);
               importParams.ImportLog.AddError($"Failed to upload one or more attachment from {metaCoreItem.ForeignName} {metaCoreItem.ForeignTypeName} with identifier {metaCoreItem.ForeignID} to {pelrobexEntityName} with record ID {metaCoreItem.ALMID}. {string.Join(",", errors)}",
                                               MessageSource.HelixPELROBEX,
                                               MessageResolution.NotImported);
            }
         }
      }

      /// <summary>
      /// Each failure holds the position of the failed item in metaCoreItems; for example,
      /// ItemIndex 2 maps to the third item sent. A null entry at that position throws
      /// CTTReqIFException.
      /// </summary>
      private void ReportCoreItemErrors(IList<ITTMetaCoreItem> metaCoreItems, CTTRPCAggregateCoreItemResults result)
      {
         foreach (CTTRPCItemFailure failure in result.CreationFailures)
         {
            ITTMetaCoreItem? coreItem = metaCoreItems[failure.ItemIndex]
                                    ?? throw new CTTReqIFException($"Failed to lookup meta core item at index [{failure.ItemIndex}]. RPC Failure: {JsonConvert.SerializeObject(failure.Error)}");

            // Line breaks are stripped so that the server message stays on one line of the log
            // entry.
            var errorMessage = failure.Error.message.Replace("\n", "");
            var pelrobexEntityName = importParams.ServerDataLookup.FieldLabelLookup.GetLowerCaseSingular(coreItem.HALMEntityType);
            var errorString = $"Failed to create a {pelrobexEntityName} from {coreItem.ForeignName} {coreItem.ForeignTypeName} with identifier {coreItem.ForeignID}. {errorMessage}";
            importParams.ImportLog.AddError(errorString, MessageSource.HelixPELROBEX, MessageResolution.NotImported);
         }
      }

      /// <summary>
      /// Progress for this stage is counted in entries, not documents. When a document did not
      /// finish or has no valid record ID, its entries are logged as not imported but still
      /// counted. For example, two top-level nodes with TotalNodeCount 3 and 4 add 7 to the
      /// progress, so the bar still reaches the total.
      /// </summary>
      private int CommitDocumentNodes(CTTReqIFComms comms, CancellationToken cancellationToken)
      {
         var totalRequirementDocumentNodeCount = importParams.MetaObjects.TotalDocumentNodeCount;
         var processedRequirementDocumentNodes = 0u;
         progressEmitter.EmitStatus(importParams.ServerDataLookup.FieldLabelLookup.RequirementDocuments_US + " Entries", 0, totalRequirementDocumentNodeCount);

         Dictionary<ITTMetaDocument, IList<ITTMetaDocumentNode>> pendingDocumentNodes = importParams.MetaObjects.GetDocumentNodes();
         foreach (KeyValuePair<ITTMetaDocument, IList<ITTMetaDocumentNode>> documentNodesByDocument in pendingDocumentNodes)
         {
            cancellationToken.ThrowIfCancellationRequested();

            ITTMetaDocument metaDocument = documentNodesByDocument.Key;
            IList<ITTMetaDocumentNode> metaDocumentNodes = documentNodesByDocument.Value;

            // Reset for each document, because the value is emitted as that document's increment.
            processedRequirementDocumentNodes = 0;
            if (metaDocument.Status == ObjectStatus.Finished && metaDocument.ALMID.IsValidRecordID())
            {
               // The comms call reports through the out parameter how many entries it handled.
               comms.CreateDocumentNodes(metaDocument.ALMID, metaDocumentNodes, out processedRequirementDocumentNodes);
            }
            else
            {
               foreach (var node in metaDocumentNodes)
               {
                  processedRequirementDocumentNodes += node.TotalNodeCount;
               }

               var errorMessage = $"{processedRequirementDocumentNodes} {importParams.ServerDataLookup.FieldLabelLookup.RequirementDocuments_LS} entries will not be imported because the {metaDocument.ForeignName} {metaDocument.ForeignTypeName} with ID {metaDocument.ForeignID} failed to import.";
               importParams.ImportLog.AddError(errorMessage, MessageSource.HelixPELROBEX, MessageResolution.NotImported);
            }

            progressEmitter.EmitStatus(processedRequirementDocumentNodes);
         }

         return (int)progressEmitter.ProcessedItemCount;
      }

      /// <summary>
      /// Only failures with non-blank RPCErrorToReport text are logged; the others are counted by
      /// the comms call but leave no log entry here.
      /// </summary>
      private async Task<int> CommitLinksAsync(CTTReqIFComms comms, CancellationToken cancellationToken)
      {
         var pendingLinks = importParams.MetaObjects.GetLinks();
         progressEmitter.EmitStatus("Links", 0, (uint)pendingLinks.Count);

         CTTRPCAggregateLinkResults results = await comms.CreateLinksAsync(pendingLinks, cancellationToken, progressEmitter);
         foreach (CTTRPCItemFailure failure in results.CreationFailures)
         {
            if (!string.IsNullOrWhiteSpace(failure.RPCErrorToReport))
            {
               importParams.ImportLog.AddError(failure.RPCErrorToReport, MessageSource.HelixPELROBEX, MessageResolution.NotImported);
            }
         }

         return (int)progressEmitter.ProcessedItemCount;
      }
   }
}
