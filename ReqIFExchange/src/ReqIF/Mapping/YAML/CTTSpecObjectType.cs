/*
 * YAML entry for a ReqIF SpecObjectType: the inherited name, description and ID, plus the item
 * type target and attribute entries at orders 3 and 4.
 */
namespace ReqIFExchange.ReqIF.Mapping.YAML
{
    using System.Collections.Generic;

    using YamlDotNet.Serialization;

    public class CTTSpecObjectType : CTTYAMLBase
    {
        [CTTOrder(OrderSpecObjectTypeMapping)]
        public CTTALMType HALMMapping { get; set; } = new CTTALMType();

        [CTTOrder(OrderSpecObjectTypeFieldTypes)]
        public List<CTTAttributeDefinition> fieldTypes { get; set; } = new List<CTTAttributeDefinition>();
    }
}
