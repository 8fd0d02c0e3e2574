namespace ReqIFExchange.ReqIF.Mapping.YAML
{
    using System.Collections.Generic;

    using YamlDotNet.Serialization;

    /// <summary>
    /// A YAML object to support serialization of a document type.  Document types are implemented using
    /// the ReqIF <c>SpecificationType</c> class.
    /// </summary>
    public class CTTSpecificationType : CTTYAMLBase
    {
        /// <summary>
        /// Order 3 puts the fields after the name and description, with reqifID last at 99.
        /// </summary>
        [CTTOrder(OrderSpecificationTypeFieldTypes)]
        public List<CTTAttributeDefinition> fieldTypes { get; set; } = new List<CTTAttributeDefinition>();
    }
}
