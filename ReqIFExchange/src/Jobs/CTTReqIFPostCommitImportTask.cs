/*
 * Records a committed ReqIF import in the database. Inside one transaction it first saves a new
 * mapping record or refreshes the stored one, then saves the ReqIF document and the import meta
 * objects linked to that mapping record. The transaction is committed only after both steps
 * succeed. Progress from both steps, including per-item counts from the database layer, is folded
 * into message text and raised through ProgressChanged.
 */
using BelveNor.Utility;
using Microsoft.EntityFrameworkCore.Storage;
using ReqIFExchange.ReqIF.Mapping;
using ReqIFExchange.ReqIF;
using System.Threading.Tasks;
using System.Linq;
using ReqIFExchange.Database;
using System;

namespace ReqIFExchange.Jobs
{
    public class CTTReqIFPostCommitImportTask : ITTPostCommitImportTask, ITTProgressEmitter
    {
        public CTTReqIFPostCommitImportTask(
            CTTReqIFMapping currentMapping, ITTReqIFDataSource reqIFDataSource)
        {
            this.mapping = currentMapping;
            this.reqIFDataSource = reqIFDataSource;
        }

        public event ProgressEventHandler ProgressChanged;

        public string StatusMessage { get; private set; }

        public async Task PerformPostCommitTaskAsync (
            CTTCommitImportJobParams commitImportParams)
        {
            await SaveImportDataToDatabaseAsync(commitImportParams);
        }

        private async Task SaveImportDataToDatabaseAsync(
            CTTCommitImportJobParams commitImportParams)
        {
            // Both the context and the transaction are disposed at the end of the method. If an
            // exception occurs before Commit, the uncommitted transaction is rolled back on
            // disposal, so no partial import is left behind.
            using var dbContext = commitImportParams.ServiceConfiguration.CreateDbContext();

            using var transaction = dbContext.Database.BeginTransaction();
            // This step must run first because the import record saved in SaveDataAssociations
            // references the mapping model returned here.
            var importMappingModel = await SaveMappingToDatabaseAsync(
                dbContext, commitImportParams);
            await SaveDataAssociations(
                dbContext,
                commitImportParams,
                importMappingModel);

            transaction.Commit();
        }

        private async Task<Database.Models.Mapping.CTTImportMappingModel> SaveMappingToDatabaseAsync
        (
            CTTReqIFDbContext dbContext, CTTCommitImportJobParams commitImportParams)
        {
            Importer_ProgressChanged("Saving import mapping information");
            // A null DatabaseMappingID means the mapping has not been stored yet, so a new record
            // is created for the project. Otherwise only LastUsed is updated, and First throws if
            // no record has that ID.
            if (mapping.DatabaseMappingID == null)
            {
                return await dbContext.SaveNewReqIFMappingAsync(
                    mapping, commitImportParams.AuthToken.GetProjectUUID());
            }
            else
            {
                // configuration was used, and has to be updated
                var model = dbContext.ImportMappingModels.First(x => x.Id == mapping.DatabaseMappingID);
                model.LastUsed = DateTimeOffset.UtcNow;
                await dbContext.SaveChangesAsync();
                return model;
            }
        }

        private async Task SaveDataAssociations(
            CTTReqIFDbContext dbContext,
            CTTCommitImportJobParams commitImportParams,
            Database.Models.Mapping.CTTImportMappingModel importMappingModel)
        {
            Importer_ProgressChanged("Saving import data association");

            var fromDoc = await dbContext.GetOrCreateReqIFDocumentAsync(reqIFDataSource);

            var emitter = new CTTRPCAsyncItemProgressEmitter();
            // Per-item progress from SaveNewReqIFImportAsync is routed through the same handler,
            // so the counts become part of the message text.
            emitter.ProgressChanged += Importer_ProgressChanged;

            await dbContext.SaveNewReqIFImportAsync(
                fromDoc,
                importMappingModel,
                commitImportParams.MetaObjects,
                emitter);
        }

        /// <summary>
        /// For example, ("Saving", 3, 10) produces "Saving: 3/10", ("Saving", 3, 0) produces
        /// "Saving: 3", and a current value of 0 leaves the message unchanged.
        /// </summary>
        private void Importer_ProgressChanged(string message, uint current, uint total)
        {
            var newMessage = message;
            if (current > 0)
            {
                newMessage += $": {current}";
                if (total > 0)
                {
                    newMessage += $"/{total}";
                }
            }
            Importer_ProgressChanged(newMessage);
        }

        private void Importer_ProgressChanged(string message)
        {
            var newMessage = message;
            if (!string.IsNullOrWhiteSpace(StatusMessage))
            {
                // A non-blank StatusMessage is placed on its own line above the new message.
                newMessage = newMessage.Insert(0, StatusMessage + "\n");
            }
            // The event is raised without a null check, so a handler must be attached before
            // PerformPostCommitTaskAsync runs. Counts are passed as zero because they are already
            // part of the text.
            ProgressChanged(newMessage, 0, 0);
        }

        private readonly CTTReqIFMapping mapping; // defined as field to be able to associate mapping with reqif import
        private readonly ITTReqIFDataSource reqIFDataSource; // the ReqIF document to persist in the database
    }
}
