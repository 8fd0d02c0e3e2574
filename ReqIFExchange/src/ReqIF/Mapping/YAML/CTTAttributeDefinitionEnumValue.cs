namespace ReqIFExchange.ReqIF.Mapping.YAML
{
    using ReqIFExchange.ReqIF.Types.DataTypes;

    using YamlDotNet.Serialization;

    /// <summary>
    /// The <c>CTTAttributeDefinitionEnumValue</c> class serializes ReqIF enumeration values to YAML.  Enumeration values
    /// are also known as multi-value attribute values or menu items.
    /// </summary>
    public class CTTAttributeDefinitionEnumValue : CTTYAMLBase
    {
        /// <summary>
        /// Set to 3, the same as OrderBaseDescription's neighbour, so it comes after the name and
        /// description and before reqifID at 99.
        /// </summary>
        [CTTOrder(OrderAttributeDefinitionMapping)]
        public CTTALMMenuItem HALMMapping { get; set; } = new CTTALMMenuItem();

        public CTTAttributeDefinitionEnumValue() { }

        /// <summary>
        /// Used when writing out: it copies the ID, name and description from the enumeration
        /// value.
        /// </summary>
        public CTTAttributeDefinitionEnumValue(CTTReqIFDataTypeDefinitionEnumerationValue enumValue)
            : base(enumValue) { }
    }
}
