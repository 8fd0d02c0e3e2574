namespace ReqIFExchange.ReqIF.Mapping.YAML
{
    using System.Collections.Generic;
    using System.Security.Cryptography;

    using YamlDotNet.Serialization;

    /// <summary>
    /// One attribute mapping as written in YAML.
    /// </summary>
    public class CTTAttributeDefinition : CTTYAMLBase, ITTAttributeDefinition
    {
        /// <summary>
        /// The original type of the attribute when it was exported, just as a reference.
        /// </summary>
        [CTTOrder(OrderAttributeDefType)]
        public string? reqifType { get; set; }

        // Menu Items for ReqIF enums.
        [CTTOrder(OrderAttributeDefinitionEnumEnumeration)]
        public List<CTTAttributeDefinitionEnumValue>? menuItemMapping { get; set; }

        public override string ToString()
        {
            // This assumes HALMMapping is not null; a YAML entry with an explicit null mapping
            // would throw here.
            return $"RIF: {this.GetReqIFIdentifier()}, HALM: {this.HALMMapping.fieldCode}";
        }

        [CTTOrder(OrderAttributeDefMapping)]
        public CTTALMField HALMMapping { get; set; } = new CTTALMField();
    }
}
