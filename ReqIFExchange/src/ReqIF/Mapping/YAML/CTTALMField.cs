/*
 * YAML target for one ReqIF attribute: a field code or name, plus a nullable flag that stays null
 * when its key is absent.
 */
namespace ReqIFExchange.ReqIF.Mapping.YAML
{
    using YamlDotNet.Serialization;

    public class CTTALMField
    {
        protected const int OrderAttributeDefMappingFieldCode = 1;
        protected const int OrderAttributeDefMappingCreateOrMapUnmappedMenuItems = 2;

        [CTTOrder(OrderAttributeDefMappingFieldCode)]
        public string? fieldCode { get; set; } = string.Empty;

        [CTTOrder(OrderAttributeDefMappingCreateOrMapUnmappedMenuItems)]
        public bool? createOrMapUnmappedMenuItems { get; set; }
    }
}
