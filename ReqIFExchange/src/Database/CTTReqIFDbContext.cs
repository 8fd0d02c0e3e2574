/*
 * Persists the links between HALM items and ReqIF objects with Entity Framework Core, by default
 * in a SQLite file. Most public methods follow one get-or-create pattern: they query by a natural
 * key, and if no row exists they build a model, add it and save at once, so later calls find that
 * row. Composite helpers chain these steps, for example a type lookup feeding a data lookup. The
 * unique indexes declared in OnModelCreating match those lookup keys. Passing options to the
 * constructor leaves the choice of provider to the caller; otherwise OnConfiguring falls back to
 * SQLite with the stored connection string.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Constants;
using PELROBEXDotNetCore.Fields;
using Microsoft.EntityFrameworkCore;
using ReqIFExchange.Database.Models;
using ReqIFExchange.Database.Models.Association;
using ReqIFExchange.Database.Models.HALM;
using ReqIFExchange.Database.Models.Mapping;
using ReqIFExchange.Database.Models.ReqIF;
using ReqIFExchange.MetaObjects;
using ReqIFExchange.ReqIF;
using ReqIFExchange.ReqIF.Mapping;
using Microsoft.Extensions.Logging;
using ReqIFExchange.ReqIF.Types;

namespace ReqIFExchange.Database
{
    public class CTTReqIFDbContext : DbContext
    {
        /// <summary>
        /// A relative data source, so with the parameterless constructor the SQLite file is opened
        /// relative to the process working directory.
        /// </summary>
        private const string DefaultConnectionString = "Data Source=MigrationGeneration.db";

        /// <summary>
        /// Set only by the string constructor; it stays null with the options constructor, where
        /// the options are expected to name the provider.
        /// </summary>
        private readonly string connectionString = null;
        /// <summary>
        /// Set only by the options constructor; when it is null, OnConfiguring leaves the logging
        /// setup untouched.
        /// </summary>
        private readonly ILoggerFactory loggerFactory = null;

        public CTTReqIFDbContext() : this(CTTReqIFDbContext.DefaultConnectionString) { }
        public CTTReqIFDbContext(string connectionString)
        {
            this.connectionString = connectionString;
        }
        /// <summary>
        /// Hands the options to the base class, so a provider configured in them takes precedence
        /// over the SQLite fallback in OnConfiguring.
        /// </summary>
        public CTTReqIFDbContext(DbContextOptions<CTTReqIFDbContext> options, ILoggerFactory loggerFactory)
            : base(options)
        {
            this.loggerFactory = loggerFactory;
        }
        #region Public DB Sets
        /// <summary>
        /// Projects are the PELROBEX Projects that are worked on, of course
        /// </summary>
        public DbSet<CTTHALMProjectModel> HALMProjects { get; set; }
        /// <summary>
        /// Types are basically the entities, just slightly different. 
        /// HALM Types aggregate "Things" to be imported or exported, as individual items or entire structures like documents.
        /// </summary>
        public DbSet<CTTHALMTypeModel> HALMTypes { get; set; }
        /// <summary>
        /// Menu Items hold the Label for the displayed entities, so in the end: THESE MENU ITEMS ARE THE DROPDOWN ITEMS FROM THE IMPORT FORM! 
        /// NO MENU ITEM -> NO RECORD IN IMPORT FORMS
        /// </summary>
        public DbSet<CTTHALMMenuItemModel> HALMMenuItems { get; set; }
        public DbSet<CTTHALMDataModel> HALMData { get; set; }
        public DbSet<CTTHALMDocumentNodeModel> HALMDocNodes { get; set; }
        public DbSet<CTTReqIFTypeModel> ReqIFTypes { get; set; }
        public DbSet<CTTReqIFDataModel> ReqIFData { get; set; }
        public DbSet<CTTImportMappingModel> ImportMappingModels { get; set; }
        public DbSet<CTTTypeMappingModel> TypeMappingModels { get; set; }
        public DbSet<CTTReqIFDocumentModel> ReqIFDocuments { get; set; }
        public DbSet<CTTReqIFImportModel> Imports { get; set; }
        #endregion Public DB Sets
        #region Public Functions
        /// <summary>
        /// The logger factory the context was handed belongs to the host and outlives this
        /// context, so it is not disposed here.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }
        #region db model getter or create
        /// <summary>
        /// Matches a HALM type on three keys: project UUID, subtype ID cast to uint, and the entity
        /// db type derived from the identifier by CTTHALMDbEntityTypeTools. These are the columns
        /// of the unique index in OnModelCreating, so at most one row can match. A missing type is
        /// saved at once, so callers such as GetOrCreateHALMDataAsync, which read its Id next,
        /// query against a persisted row.
        /// </summary>
        public async Task<CTTHALMTypeModel> GetOrCreateHALMTypeAsync(string projectUUID, CTTTypeIdentifier typeIdentifier)
        {
            var result = await HALMTypes.Where(x => projectUUID == x.HALMProjectId && (uint)typeIdentifier.SubtypeID == x.SubTypeId && CTTHALMDbEntityTypeTools.GetDbEntityType(typeIdentifier) == x.EntityDbType).FirstOrDefaultAsync();

            if (result == null)
            {
                result = new CTTHALMTypeModel(projectUUID, typeIdentifier);
                await this.HALMTypes.AddAsync(result);
                // SaveChangesAsync writes every pending change tracked by this context, not only
                // the new row.
                await this.SaveChangesAsync();
            }
            return result;
        }

        /// <summary>
        /// Same lookup for a composite field: the field's Id takes the place of the subtype ID, and
        /// the entity db type is derived from the field identifier.
        /// </summary>
        public async Task<CTTHALMTypeModel> GetOrCreateHALMTypeAsync(string projectUUID, CTTCompositeFieldIdentifier fieldIdentifier)
        {
            var result = await HALMTypes.Where(x => projectUUID == x.HALMProjectId && (uint)fieldIdentifier.Id == x.SubTypeId && 
                CTTHALMDbEntityTypeTools.GetDbEntityType(fieldIdentifier) == x.EntityDbType).FirstOrDefaultAsync();

            if (result == null)
            {
                result = new CTTHALMTypeModel(projectUUID, fieldIdentifier);
                await this.HALMTypes.AddAsync(result);
                await this.SaveChangesAsync();
            }
            return result;
        }

        public async Task<CTTHALMDataModel> GetOrCreateHALMDataAsync(CTTHALMTypeModel halmType, RecordID recordID)
        {
            // FromSqlRaw turns the {0} and {1} placeholders into parameters. The record ID is cast
            // to uint for the comparison, and because the pair HALMTypeId plus RecordID is unique
            // by index, FirstOrDefault sees at most one row.
            var result = await HALMData.FromSqlRaw("SELECT * FROM HALMData WHERE HALMTypeId = {0} AND RecordID = {1}", 
                halmType.Id, (uint)recordID).FirstOrDefaultAsync();

            if (result == null)
            {
                result = new CTTHALMDataModel(halmType, recordID);
                await this.HALMData.AddAsync(result);
                await this.SaveChangesAsync();
            }
            return result;
        }
        /// <summary>
        /// Resolves the item's type first and then its record within that type, creating either one
        /// if absent; the result is null only when the type lookup yields null.
        /// </summary>
        public async Task<CTTHALMDataModel> GetOrCreateHALMDataAsync(string projectUUID, CTTItemIdentifier itemIdentifier)
        {
            CTTHALMDataModel dataModel = null;
            var halmType = await this.GetOrCreateHALMTypeAsync(projectUUID, itemIdentifier.TypeIdentifier);
            if (halmType != null)
            {
                dataModel = await this.GetOrCreateHALMDataAsync(halmType, itemIdentifier.RecordID);
            }
            return dataModel;
        }
        /// <summary>
        /// Document nodes are keyed by the owning document's Id and the node's record ID. A new
        /// node gets both the foreign key and the navigation to the document, which ties it to the
        /// document row the caller passed in.
        /// </summary>
        public async Task<CTTHALMDocumentNodeModel> GetOrCreateHALMDocNodeAsync(CTTHALMDataModel halmDocument, RecordID nodeID)
        {
            var result = await HALMDocNodes.FromSqlRaw("SELECT * FROM HALMDocNodes WHERE DocumentId = {0} AND nodeId = {1}", 
                halmDocument.Id, (uint)nodeID).FirstOrDefaultAsync();

            if (result == null)
            {
                result = new CTTHALMDocumentNodeModel()
                {
                    DocumentId = halmDocument.Id,
                    Document = halmDocument,
                    NodeId = (uint)nodeID
                };
                await this.HALMDocNodes.AddAsync(result);
                await this.SaveChangesAsync();
            }
            return result;
        }
        /// <summary>
        /// Delegates to the identifier overload, so only the ReqIF ID of the object's identifier
        /// takes part in the lookup.
        /// </summary>
        public async Task<CTTReqIFTypeModel> GetOrCreateReqIFTypeAsync(CTTReqIFObject reqIFObject)
        {
            return await this.GetOrCreateReqIFTypeAsync(reqIFObject.Identifier);
        }
        public async Task<CTTReqIFTypeModel> GetOrCreateReqIFTypeAsync(CTTReqIFIdentifier reqIFIdentifier)
        {
            // SingleOrDefaultAsync throws if more than one row has this Id, so the ReqIF ID alone
            // has to identify a type.
            var result = await ReqIFTypes.Where(x => x.Id == reqIFIdentifier.ReqIFID).SingleOrDefaultAsync();
            
            if (result == null)
            {
                result = new CTTReqIFTypeModel(reqIFIdentifier);
                await this.ReqIFTypes.AddAsync(result);
                await this.SaveChangesAsync();
            }

            return result;
        }

        public async Task<CTTReqIFDataModel> GetOrCreateReqIFDataAsync(CTTReqIFTypeModel reqIFType, string reqIFId)
        {
            // The lookup uses the data ID only; reqIFType is used only when a new row is built.
            var result = await ReqIFData.Where(x => x.Id == reqIFId).SingleOrDefaultAsync();
            
            if (result == null)
            {
                result = new CTTReqIFDataModel(reqIFType, reqIFId);
                await this.ReqIFData.AddAsync(result);
                await this.SaveChangesAsync();
            }
            return result;
        }
        /// <summary>
        /// Simply saves the input import mapping to the DB
        /// </summary>
        /// <param name="reqIFMapping"></param>
        /// <param name="projectUUID"></param>
        /// <returns></returns>
        public async Task<CTTImportMappingModel> SaveNewReqIFMappingAsync(CTTReqIFMapping reqIFMapping, string projectUUID)
        {
            // The factory is given this context so it can resolve related rows through it; the
            // mapping itself is then added and written with one save.
            var importTypeMappingModel = await CTTImportMappingModel.CreateCTTImportMappingModelAsync(this, projectUUID, reqIFMapping);

            await this.ImportMappingModels.AddAsync(importTypeMappingModel);
            await this.SaveChangesAsync();
            return importTypeMappingModel;
        }

        #endregion db model getter or create

        #region project members
        /// <summary>
        /// Projects are keyed by their UUID string, and a new project row holds only that Id.
        /// </summary>
        public async Task<CTTHALMProjectModel> GetOrCreateProjectAsync(string projectUUID)
        {
            var result = await HALMProjects.Where(x => x.Id == projectUUID).SingleOrDefaultAsync();

            if (result == null)
            {
                result = new CTTHALMProjectModel() { Id = projectUUID };
                await this.HALMProjects.AddAsync(result);
                await this.SaveChangesAsync();
            }
            return result;
        }
        #endregion project members

        public async Task<CTTHALMMenuItemModel> GetOrCreateMenuItemAsync(CTTHALMTypeModel parentHALMType, string menuItemLabel)
        {
            return await this.GetOrCreateMenuItemAsync(parentHALMType.Id, menuItemLabel);
        }
        public async Task<CTTHALMMenuItemModel> GetOrCreateMenuItemAsync(uint parentHALMTypeId, string menuItemLabel)
        {
            // Labels must match exactly. The same label under two HALM types gives two separate
            // rows, in line with the unique index on label plus type.
            var result = await HALMMenuItems.Where(x => x.HALMTypeId == parentHALMTypeId && x.MenuItemLabel == menuItemLabel).SingleOrDefaultAsync();

            if (result == null)
            {
                result = new CTTHALMMenuItemModel(parentHALMTypeId, menuItemLabel);
                await this.HALMMenuItems.AddAsync(result);
                await this.SaveChangesAsync();
            }
            return result;
        }

        public async Task<CTTReqIFDataModel> GetOrCreateReqIFDataAsync(string reqIFTypeID, string reqIFDataID)
        {
            CTTReqIFDataModel result = null;

            // The identifier carries only the type ID, with its other two parts null. Only that ID
            // takes part in the lookup, and a type created here is built from this partial
            // identifier.
            var reqIFTypeModel = await this.GetOrCreateReqIFTypeAsync(new CTTReqIFIdentifier(reqIFTypeID, null, null));
            if (reqIFTypeModel != null)
            {
                result = await this.GetOrCreateReqIFDataAsync(reqIFTypeModel, reqIFDataID);
            }
            return result;
        }

        public async Task<CTTReqIFDocumentModel> GetOrCreateReqIFDocumentAsync(ITTReqIFDataSource reqIFData)
        {
            // The candidate is built first because its Id is derived from the data source. If a
            // stored document with that Id exists, the candidate is dropped and the stored row is
            // returned instead of this fresh instance.
            CTTReqIFDocumentModel tmpModel = CTTReqIFDocumentModel.CreateDocumentModel(reqIFData);
            var result = await ReqIFDocuments.Where(x => x.Id == tmpModel.Id).SingleOrDefaultAsync();

            if (result == null)
            {
                result = tmpModel;
                await this.ReqIFDocuments.AddAsync(tmpModel);
                await this.SaveChangesAsync();
            }
            return result;
        }

        public async Task<CTTReqIFImportModel> SaveNewReqIFImportAsync(CTTReqIFDocumentModel documentModel, CTTImportMappingModel importMappingModel, CTTImportMetaObjects metaObjects, BelveNor.Utility.ITTItemProgressEmitter progressEmitter = null)
        {
            // The factory builds the whole import graph and reports progress through the optional
            // emitter; the final status message below passes zero for both counts.
            var import = await CTTReqIFImportModel.CreateCTTReqIFImportModel(this, importMappingModel, documentModel, metaObjects, progressEmitter);

            // emit a last status before the final save
            progressEmitter?.EmitStatus("Saving final import data", 0u, 0u);

            // The import is added only after the factory returns, so one SaveChangesAsync writes
            // it together with anything else the context is tracking.
            await this.Imports.AddAsync(import);
            await this.SaveChangesAsync();
            return import;
        }
        #endregion Public Functions

        
        /// <summary>
        /// If the options already name a provider, it is used as is; otherwise SQLite is used with
        /// the stored connection string. The logger factory is attached whenever one was passed in,
        /// whichever path chose the provider.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            if (!optionsBuilder.IsConfigured)
            {
                optionsBuilder.UseSqlite(this.connectionString);
            }
            if (this.loggerFactory != null)
            {
                optionsBuilder.UseLoggerFactory(this.loggerFactory);
            }
            base.OnConfiguring(optionsBuilder);
        }
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            #region HALM
            // Each unique index below matches the key that a get-or-create method looks up by, so
            // a duplicate insert fails on save instead of adding a second row.
            modelBuilder.Entity<CTTHALMTypeModel>()
                .HasIndex(t => new { t.HALMProjectId, t.EntityDbType, t.SubTypeId })
                .IsUnique();

            modelBuilder.Entity<CTTHALMMenuItemModel>()
                .HasIndex(t => new { t.MenuItemLabel, t.HALMTypeId })
                .IsUnique();

            modelBuilder.Entity<CTTHALMDataModel>()
                .HasIndex(t => new { t.HALMTypeId, t.RecordID })
                .IsUnique();

            modelBuilder.Entity<CTTHALMDocumentNodeModel>()
                .HasIndex(t => new { t.DocumentId, t.NodeId })
                .IsUnique();
            #endregion HALM

            #region Mapping
            modelBuilder.Entity<CTTTypeMappingModel>()
                .HasIndex(t => new { t.HALMTypeId, t.ReqIFTypeId, t.ImportMappingId })
                .IsUnique();


            modelBuilder.Entity<CTTEnumMappingModel>()
                .HasIndex(t => new { t.HALMMenuItemId, t.ReqIFTypeId, t.TypeMappingId })
                .IsUnique();

            #endregion Mapping

            #region ReqIF
            modelBuilder.Entity<CTTReqIFDataModel>()
                .HasIndex(t => new { t.ReqIFTypeId, t.Id })
                .IsUnique();
            #endregion ReqIF

            #region Association
            modelBuilder.Entity<CTTDataAssociationModel>()
                .HasIndex(t => new { t.ReqIFDataId, t.HALMDataId, t.ImportModelId })
                .IsUnique();


            modelBuilder.Entity<CTTDocumentNodeAssociation>()
                .HasIndex(t => new { t.SpecHierarchyId, t.HALMDocumentNodeId, t.ImportModelId })
                .IsUnique();

            // These are two separate unique indexes: within one data association, each HALM field
            // type may appear at most once, and so may each ReqIF attribute definition,
            // independently of each other.
            modelBuilder.Entity<CTTFieldValueAssociationModel>()
                .HasIndex(t => new { t.DataAssociationId, t.FieldTypeId})
                .IsUnique();
            modelBuilder.Entity<CTTFieldValueAssociationModel>()
                .HasIndex(t => new { t.DataAssociationId, t.ReqIFAttrDefTypeId })
                .IsUnique();
            #endregion Association
        }
    }
}
