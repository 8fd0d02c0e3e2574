namespace ReqIFExchange.ReqIF.Mapping.YAML
{
    using YamlDotNet.Serialization;

    /// <summary>
    /// An empty itemType means the object type is not mapped.
    /// </summary>
    public class CTTALMType
    {
        /// <summary>
        /// This is the name of the item type to map the ReqIF type to.  This can also be a ReqIF document type (specification type), which is handled as needed.
        /// </summary>
        public string itemType { get; set; } = string.Empty;
    }
}
