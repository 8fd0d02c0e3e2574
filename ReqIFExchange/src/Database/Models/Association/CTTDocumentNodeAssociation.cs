/*
 * Creates associations between ReqIF spec hierarchy records and new HALM document node models for
 * one document. CreateDocumentNodeAssociations gets the HALM document model from the cache once
 * and shares it across every association. For each finished top-level meta node it passes the
 * children from GetAllChildren to CreateChildrenDocumentNodeAssociationsAsync, which builds one
 * association per finished child. The top-level node itself gets no association here. Results
 * collect in a local list and are copied to the caller's list only after every node has been
 * handled.
 */
using ReqIFExchange.Database.Models.ReqIF;
using ReqIFExchange.MetaObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using ReqIFExchange.Database.Models.HALM;
using BelveNor.Utility;

namespace ReqIFExchange.Database.Models.Association
{
    public class CTTDocumentNodeAssociation
    {
        [Key]
        public uint Id { get; set; }

        [Required]
        public CTTReqIFDataModel SpecHierarchy { get; set; }
        public string SpecHierarchyId { get; set; }

        /// <summary>
        /// Unlike the other navigations this one is not marked Required.
        /// </summary>
        public CTTHALMDocumentNodeModel HALMDocumentNode { get; set; }
        public uint HALMDocumentNodeId { get; set; }

        [Required]
        public CTTReqIFImportModel ImportModel { get; set; }
        public uint ImportModelId { get; set; }


        public static async Task CreateDocumentNodeAssociations(CTTReqIFDbContext dbContext,
            CTTReqIFImportModel importModel, ITTMetaDocument metaDocument, IList<ITTMetaDocumentNode> metaNodes, CTTDataModelsCache dataCache,
            IList<CTTDocumentNodeAssociation> outNodeList, ITTItemProgressEmitter progressEmitter = null)
        {
            var halmDocument = await dataCache.GetNewHALMDataModelAsync(importModel.HALMProjectId, metaDocument.PELROBEXIdentifier);

            var resultList = new List<CTTDocumentNodeAssociation>();

            // Capacity grows by the sum of TotalNodeCount over all top-level nodes, skipped ones
            // included; for example, nodes with 3 and 5 give a capacity of 8.
            var listCapacityInc = metaNodes.Sum(x => x.TotalNodeCount);
            resultList.Capacity += (int) listCapacityInc;

            foreach (var node in metaNodes)
            {
                // An unfinished top-level node is skipped together with all of its children.
                if (node.Status == ObjectStatus.Finished)
                {
                    await CreateChildrenDocumentNodeAssociationsAsync(dbContext, importModel, halmDocument, node, resultList, progressEmitter);
                }
            }

            // With a null output list the associations are still built but then discarded;
            // otherwise they are appended after any existing entries.
            if (outNodeList != null)
            {
                foreach (var association in resultList)
                {
                    outNodeList.Add(association);
                }
            }
        }

        public static async Task<CTTDocumentNodeAssociation> CreateDocumentNodeAssociation(CTTReqIFDbContext dbContext,
            CTTReqIFImportModel importModel, CTTHALMDataModel halmDocument, ITTMetaDocumentNode metaNode)
        {
            var reqIFSpecHierarchy = await dbContext.GetOrCreateReqIFDataAsync(metaNode.ForeignTypeID, metaNode.ForeignID);

            var halmDocumentNode = new CTTHALMDocumentNodeModel()
            {
                Document = halmDocument,
                NodeId = (uint)metaNode.ALMID
            };

            // The node model and the import are new, so they are set as navigations and inserted
            // together with the association.
            return new CTTDocumentNodeAssociation()
            {
                SpecHierarchy = reqIFSpecHierarchy,
                HALMDocumentNode = halmDocumentNode,
                ImportModel = importModel
            };
        }

        // Private functions
        private static async Task CreateChildrenDocumentNodeAssociationsAsync(CTTReqIFDbContext dbContext, CTTReqIFImportModel importModel, CTTHALMDataModel halmDocument, ITTMetaDocumentNode parentNode, IList<CTTDocumentNodeAssociation> outList, ITTItemProgressEmitter progressEmitter = null)
        {
            // Progress is emitted for every child visited, so skipped unfinished children still
            // count toward it.
            foreach (var node in parentNode.GetAllChildren())
            {
                if (node.Status == ObjectStatus.Finished)
                {
                    outList.Add(await CreateDocumentNodeAssociation(dbContext, importModel, halmDocument, node));
                }
                progressEmitter?.EmitStatus();
            }
        }
    }
}
