/*
 * Enum field mapping for a ReqIF document-type attribute. Its only change from the base class is
 * serializing to a CTTDocumentTypeField, whose menu item mapping comes from the inherited
 * ValueMappings serialization data.
 */
using PELROBEXDotNetCore.Fields;
using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.ReqIF.Mapping.YAML;
using ReqIFExchange.ReqIF.Types;

namespace ReqIFExchange.ReqIF.Mapping
{
    public class CTTReqIFDocumentTypeFieldMapping : CTTReqIFEnumFieldMapping
    {
        public CTTReqIFDocumentTypeFieldMapping(CTTReqIFAttributeDefinitionSpecTypeEnum specTypeEnum, CTTFieldDefinition? pelrobexField, string mappingText = null) : base(specTypeEnum, pelrobexField, mappingText)
        {
        }

        protected override ITTAttributeDefinition CreateSerializationType()
        {
            return new CTTDocumentTypeField()
            {
                menuItemMapping = ValueMappings.GetSerializationData(),
            };
        }
    }
}
