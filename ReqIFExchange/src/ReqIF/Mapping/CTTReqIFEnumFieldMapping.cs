/*
 * Serializes an enumeration attribute's mapping as an attribute definition, with its
 * menuItemMapping filled from ValueMappings, the per-value mapping that each instance holds.
 */
using PELROBEXDotNetCore.Fields;
using ReqIFExchange.ReqIF.Types;

namespace ReqIFExchange.ReqIF.Mapping
{
    /// <summary>
    /// Field mapping for enumeration attributes, which adds a per-value mapping to menu items.
    /// </summary>
    public class CTTReqIFEnumFieldMapping : CTTReqIFFieldMapping
    {
        /// <summary>
        /// Getter-only, so it starts empty and is never replaced. Serialization reads whatever
        /// values were added by then.
        /// </summary>
        public CTTReqIFEnumerationValueMappings ValueMappings { get; } = new();

        public CTTReqIFEnumFieldMapping(CTTReqIFAttributeDefinition reqIFAttribute, CTTFieldDefinition? pelrobexField, string mappingText = null) : base(reqIFAttribute, pelrobexField, mappingText)
        {
        }
        public bool CreateOrMapUnmappedValues { get; set; } = false;

        protected override YAML.ITTAttributeDefinition CreateSerializationType()
        {
            return new YAML.CTTAttributeDefinition()
            {
                menuItemMapping = ValueMappings.GetSerializationData(),
            };
        }
    }
}
