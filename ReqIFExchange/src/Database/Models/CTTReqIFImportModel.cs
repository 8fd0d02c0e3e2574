/*
 * Builds one import record that ties an import mapping, a stored ReqIF document and a HALM project
 * to the associations created from a run's meta objects. The static factory fills the record's
 * scalar fields, then creates data associations for requirements, documents and links in that
 * order, then document-node associations per document. A single CTTDataModelsCache is handed to
 * every association call, and it returns the same HALM data model for the same type and record
 * key. When an emitter is given, progress is reported before each phase.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

using BelveNor.Utility;

using Microsoft.Extensions.Logging;

using ReqIFExchange.Database.Models.Association;
using ReqIFExchange.Database.Models.HALM;
using ReqIFExchange.Database.Models.Mapping;
using ReqIFExchange.Database.Models.ReqIF;
using ReqIFExchange.MetaObjects;

namespace ReqIFExchange.Database.Models
{
    public class CTTReqIFImportModel
    {
        [Key]
        public uint Id { get; set; }

        [Required]
        public DateTimeOffset ImportDate { get; set; }

        [Required]
        public CTTImportMappingModel ImportMapping { get; set; }
        public uint ImportMappingId { get; set; }

        [Required]
        public CTTReqIFDocumentModel ReqIFDocument { get; set; }
        public string ReqIFDocumentId { get; set; }

        [Required]
        public CTTHALMProjectModel HALMProject { get; set; }
        public string HALMProjectId { get; set; }

        public List<CTTDataAssociationModel> DataAssociations { get; set; } = new();

        public List<CTTDocumentNodeAssociation> DocumentNodeAssociations { get; set; } = new();


        public static async Task<CTTReqIFImportModel> CreateCTTReqIFImportModel(
            CTTReqIFDbContext dbContext,
            CTTImportMappingModel mappingModel,
            CTTReqIFDocumentModel documentModel,
            CTTImportMetaObjects metaObjects,
            ITTItemProgressEmitter? progressEmitter = null)
        {
            // The project is linked only through its key, copied from the mapping, while the
            // HALMProject navigation property is left unset.
            var result =
                new CTTReqIFImportModel() {
                    ImportDate = DateTimeOffset.UtcNow,
                    ImportMapping = mappingModel,
                    ReqIFDocument = documentModel,
                    HALMProjectId = mappingModel.HALMProjectId
                };

            var newHALMDataCache = new CTTDataModelsCache(dbContext);

            progressEmitter?.EmitStatus("Saving SpecObject associations", 0, (uint)metaObjects.GetRequirements().Count);
            var requirements = await CTTDataAssociationModel.CreateCTTDataAssociationModels(dbContext, result, metaObjects.GetRequirements(), newHALMDataCache, progressEmitter);
            progressEmitter?.EmitStatus("Saving Specification associations", 0, (uint)metaObjects.GetRequirementDocuments().Count);
            var documents = await CTTDataAssociationModel.CreateCTTDataAssociationModels(dbContext, result, metaObjects.GetRequirementDocuments(), newHALMDataCache, progressEmitter);
            progressEmitter?.EmitStatus("Saving Relation associations", 0, (uint)metaObjects.GetLinks().Count);
            var links = await CTTDataAssociationModel.CreateCTTDataAssociationModels(dbContext, result, metaObjects.GetLinks(), newHALMDataCache, progressEmitter);
            // The list is new and empty, so raising Capacity to the combined count lets the three
            // AddRange calls fill it without regrowing; for example, 10 requirements, 2 documents
            // and 5 links give 17.
            result.DataAssociations.Capacity = requirements.Count + documents.Count + links.Count;
            result.DataAssociations.AddRange(requirements);
            result.DataAssociations.AddRange(documents);
            result.DataAssociations.AddRange(links);

            // The total sums TotalNodeCount over every node list of every document; for example,
            // two documents whose node totals are 4 and 6 report 10.
            progressEmitter?.EmitStatus("Saving SpecHierarchy associations", 0, (uint)metaObjects.GetDocumentNodes().Sum(x => x.Value.Sum(y=>y.TotalNodeCount)));
            foreach (var (metaDocument, metaDocNodes) in metaObjects.GetDocumentNodes())
            {
                // Associations are appended into result.DocumentNodeAssociations, which is passed
                // in, so all documents accumulate in one list.
                await CTTDocumentNodeAssociation.CreateDocumentNodeAssociations(dbContext, result, metaDocument, metaDocNodes, newHALMDataCache, result.DocumentNodeAssociations, progressEmitter);
            }

            return result;
        }
    }
}
