/*
 * Builds meta requirements, documents and links from ReqIF elements and their type mappings. Each
 * new object is handed the import data given at construction. The generator calls this for every
 * element whose type maps to a valid target.
 */
using ReqIFExchange.ReqIF.Mapping;
using ReqIFExchange.ReqIF.MetaObjects;
using ReqIFExchange.ReqIF.Types;

namespace ReqIFExchange.ReqIF.Import
{
   public class CTTReqIFToPELROBEXDataTranslator : ITTReqIFToPELROBEXDataTranslator
   {
      /// <summary>
      /// The same instance is passed to every object created, so all of them share one set of logs,
      /// lookups and mapping.
      /// </summary>
      private readonly CTTReqIFImportData importData;

      public CTTReqIFToPELROBEXDataTranslator(CTTReqIFImportData importData)
      {
         this.importData = importData;
      }

      public CTTReqIFMetaRequirement CreateRequirement(CTTReqIFSpecObject specObject, CTTReqIFRequirementTypeMapping typeMapping)
      {
         return new CTTReqIFMetaRequirement(specObject, typeMapping, importData);
      }

      public CTTReqIFMetaDocument CreateDocument(CTTReqIFSpecification specification, CTTReqIFDocumentTypeMapping typeMapping)
      {
         return new CTTReqIFMetaDocument(specification, typeMapping, importData);
      }

      public CTTReqIFMetaLink CreateLink(CTTReqIFSpecRelation relation, CTTReqIFLinkTypeMapping typeMapping)
      {
         return new CTTReqIFMetaLink(relation, typeMapping, importData);
      }
   }
}
