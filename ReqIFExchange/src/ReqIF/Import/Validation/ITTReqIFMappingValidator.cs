/*
 * Checks ReqIF definitions against their mappings and exposes a settable ImportLog. ProcessType
 * has one overload per pairing: spec object type with requirement mapping, specification type with
 * document mapping, and spec relation type with link mapping. ProcessAttribute pairs an attribute
 * definition with its field mapping.
 */
using ReqIFExchange.ReqIF.Types;
using ReqIFExchange.ReqIF.Mapping;

namespace ReqIFExchange.ReqIF.Import.Validation
{
    public interface ITTReqIFMappingValidator
    {
        CTTReqIFImportLog ImportLog { get; set; }

        void ProcessAttribute(CTTReqIFAttributeDefinition attributeDefinition, CTTReqIFFieldMapping fieldMapping);
        void ProcessType(CTTReqIFSpecObjectType specObjectType, CTTReqIFRequirementTypeMapping requirementMapping);
        void ProcessType(CTTReqIFSpecificationType specificationType, CTTReqIFDocumentTypeMapping documentMapping);
        void ProcessType(CTTReqIFSpecRelationType specRelationType, CTTReqIFLinkTypeMapping linkMapping);
    }
}
