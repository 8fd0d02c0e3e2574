/*
 * Converts parsed ReqIF elements into meta objects using a type mapping: spec objects become
 * requirements, specifications become documents, and spec relations become links. Each method
 * pairs an element with the mapping for its own kind.
 */
using ReqIFExchange.ReqIF.Mapping;
using ReqIFExchange.ReqIF.Types;
using ReqIFExchange.ReqIF.MetaObjects;
namespace ReqIFExchange.ReqIF.Import
{
    public interface ITTReqIFToPELROBEXDataTranslator
    {
        CTTReqIFMetaRequirement CreateRequirement(CTTReqIFSpecObject specObject, CTTReqIFRequirementTypeMapping typeMapping);
        CTTReqIFMetaDocument CreateDocument(CTTReqIFSpecification specification, CTTReqIFDocumentTypeMapping typeMapping);
        CTTReqIFMetaLink CreateLink(CTTReqIFSpecRelation relation, CTTReqIFLinkTypeMapping typeMapping);
    }
}
