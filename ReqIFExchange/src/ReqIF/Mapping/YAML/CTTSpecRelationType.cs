namespace ReqIFExchange.ReqIF.Mapping.YAML
{
    using System.Collections.Generic;

    using YamlDotNet.Serialization;

    /// <summary>
    /// YAML definition of a link type to handle import and export of ReqIF link types as defined in a mapping file.
    /// </summary>
    public class CTTSpecRelationType : CTTYAMLBase
    {
        [CTTOrder(OrderSpecRelationTypeMapping)]
        public CTTALMLinkDefinition HALMMapping { get; set; } = new CTTALMLinkDefinition();

        // This collection is always null until HALM actually supports custom link fields.
        [CTTOrder(OrderSpecRelationTypeFieldTypes)]
        public List<CTTAttributeDefinition>? fieldTypes { get; set; }
    }
}
