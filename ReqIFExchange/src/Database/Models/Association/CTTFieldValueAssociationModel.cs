/*
 * Records which HALM field and which ReqIF attribute definition each imported XHTML value went
 * into, along with the original XHTML text and whether it was simplified.
 * CreateCTTFieldValueAssociationModels returns an empty list unless the meta object carries field
 * values. Otherwise it takes the finished ReqIF field values that hold XHTML and builds one model
 * for each. Each model gets or creates its HALM type from the import's project id and field
 * identifier, and its ReqIF type from the attribute definition identifier.
 */
using ReqIFExchange.MetaObjects;
using ReqIFExchange.ReqIF.MetaObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;

namespace ReqIFExchange.Database.Models.Association
{
    public class CTTFieldValueAssociationModel
    {
        // Properties
        [Key]
        public uint Id { get; set; }

        [Required]
        public CTTDataAssociationModel DataAssociation { get; set; }
        public uint DataAssociationId { get; set; }

        /// <summary>
        /// Identifies the field in HALM to which the value was imported
        /// </summary>
        [Required]
        public HALM.CTTHALMTypeModel FieldType { get; set; }
        public uint FieldTypeId { get; set; }

        [Required]
        public ReqIFExchange.Database.Models.ReqIF.CTTReqIFTypeModel ReqIFAttrDefType { get; set; }
        public string ReqIFAttrDefTypeId { get; set; }

        public bool IsSimplified { get; set; }
        public string OriginalValue { get; set; }

        // Static functions
        public static async Task<IList<CTTFieldValueAssociationModel>> CreateCTTFieldValueAssociationModels(
            CTTReqIFDbContext dbContext,
            CTTDataAssociationModel dataAssociation,
            ITTMetaObjectWithID metaObject)
        {
            var resultList = new List<CTTFieldValueAssociationModel>();

            // Objects without field values give an empty list, not null.
            if (metaObject is ITTMetaObjectWithFieldValues metaObjectWithFieldValue)
            {
                // OfType drops field values that are not ReqIF ones, and non-XHTML values get no
                // association; the sequence is enumerated twice, once by Count and once by the
                // loop.
                var sequence = metaObjectWithFieldValue.FieldValues.OfType<ITTReqIFMetaFieldValue>()
                    .Where(x => x.Status == ObjectStatus.Finished && x.IsXHTMLValue);

                resultList.Capacity = sequence.Count();
                foreach (var field in sequence)
                {
                    resultList.Add(await CreateCTTFieldValueAssociationModel(dbContext, dataAssociation, field));
                }
            }
            return resultList;
        }

        // Private functions
        private static async Task<CTTFieldValueAssociationModel> CreateCTTFieldValueAssociationModel(
            CTTReqIFDbContext dbContext,
            CTTDataAssociationModel dataAssociation,
            ITTReqIFMetaFieldValue metaFieldValue)
        {
            // dataAssociation.ImportModel must already be set; CreateCTTDataAssociationModel sets
            // it before building field values.
            var halmFieldType = await dbContext.GetOrCreateHALMTypeAsync(dataAssociation.ImportModel.HALMProjectId, 
                metaFieldValue.GetFieldIdentifier());

            var reqIFAttrDefType = await dbContext.GetOrCreateReqIFTypeAsync(metaFieldValue.AttributeDefinitionIdentifier);

            // The association is set as a navigation, while the two types are linked only by the
            // Id copied from the resolved records, so FieldType and ReqIFAttrDefType stay null
            // here.
            return new CTTFieldValueAssociationModel()
            {
                DataAssociation = dataAssociation,
                FieldTypeId = halmFieldType.Id,
                ReqIFAttrDefTypeId = reqIFAttrDefType.Id,
                IsSimplified = metaFieldValue.IsSimplified,
                OriginalValue = metaFieldValue.OriginalXHTMLValue
            };
        }
    }
}
