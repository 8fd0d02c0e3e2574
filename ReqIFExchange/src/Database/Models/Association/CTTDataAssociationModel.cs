/*
 * Builds entity rows that tie one imported ReqIF data record to one HALM data record and to the
 * import, along with a field-value association for each XHTML value.
 * CreateCTTDataAssociationModels keeps only finished meta objects and hands each one, in order, to
 * CreateCTTDataAssociationModel. That method gets the HALM data model from the cache and gets or
 * creates the ReqIF data record on the context. It then builds the association and fills its
 * field-value list through CTTFieldValueAssociationModel, which is passed the new association
 * itself.
 */
using ReqIFExchange.Database.Models.ReqIF;
using ReqIFExchange.Database.Models.HALM;
using ReqIFExchange.MetaObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using BelveNor.Utility;

namespace ReqIFExchange.Database.Models.Association
{
    public class CTTDataAssociationModel
    {
        // Constructor
        public CTTDataAssociationModel()
        {
        }

        // Properties
        [Key]
        public uint Id { get; set; }

        [Required]
        public CTTReqIFDataModel ReqIFData { get; set; }
        public string ReqIFDataId { get; set; }

        [Required]
        public CTTHALMDataModel HALMData { get; set; }
        public uint HALMDataId { get; set; }

        [Required]
        public CTTReqIFImportModel ImportModel { get; set; }
        public uint ImportModelId { get; set; }

        public IList<CTTFieldValueAssociationModel> FieldValueAssociations { get; set; } = new List<CTTFieldValueAssociationModel>();

        // Static functions
        public static async Task<IList<CTTDataAssociationModel>> CreateCTTDataAssociationModels<TMETAOBJECT>(
            CTTReqIFDbContext dbContext,
            CTTReqIFImportModel importModel,
            ICollection<TMETAOBJECT> metaObjects,
            CTTDataModelsCache halmDataCache,
            ITTItemProgressEmitter progressEmitter = null)
            where TMETAOBJECT : ITTMetaObjectWithID
        {
            // Where is lazy, so Count and the loop each run the Status filter; statuses must not
            // change between the two passes.
            var filteredSequence = metaObjects.Where(x => x.Status == ObjectStatus.Finished);
            int listCapacity = filteredSequence.Count();

            var resultList = new List<CTTDataAssociationModel>(listCapacity);
            foreach (var metaObject in filteredSequence)
            {
                // Progress is emitted once per finished object, before that object is processed.
                progressEmitter?.EmitStatus();
                // Each object is awaited before the next one starts, so calls on the shared
                // context never overlap and the results keep the input order.
                resultList.Add(await CreateCTTDataAssociationModel(dbContext, importModel, metaObject, halmDataCache));
            }

            return resultList;
        }

        public static async Task<CTTDataAssociationModel> CreateCTTDataAssociationModel(
            CTTReqIFDbContext dbContext,
            CTTReqIFImportModel importModel,
            ITTMetaObjectWithID metaObject, CTTDataModelsCache halmDataCache)
        {
            // The HALM side is keyed by the import's project id and the object's own identifier.
            var halmDataModel = await halmDataCache
                .GetNewHALMDataModelAsync(importModel.HALMProjectId, metaObject.PELROBEXIdentifier);

            var reqIFDataModel = await dbContext.GetOrCreateReqIFDataAsync(
                metaObject.ForeignTypeID, metaObject.ForeignID);

            // Only the navigations are set here; ReqIFDataId, HALMDataId and ImportModelId keep
            // their default values.
            var dataAssociation = new CTTDataAssociationModel()
            {
                HALMData = halmDataModel,
                ReqIFData = reqIFDataModel,
                ImportModel = importModel,
            };

            // Field values are built after the association exists because each one points back to
            // it as DataAssociation; this replaces the empty list from the initialiser.
            dataAssociation.FieldValueAssociations =
                await CTTFieldValueAssociationModel.CreateCTTFieldValueAssociationModels(dbContext, dataAssociation, metaObject);

            return dataAssociation;
        }
    }
}
