namespace ReqIFExchange.ReqIF.Mapping.YAML
{
    using System;

    using YamlDotNet.Serialization;

    /// <summary>
    /// The mappingConfiguration block at the top of the file.
    /// </summary>
    public class CTTReqIFYAMLMappingConfigurationInfo
    {
        protected const int OrderRootDescription = 1;

        /// <summary>
        /// The description of the HALM Attribute <c>MappingDescription</c> to identify the mapping file.  This is
        /// stored in the CTTReqIFMapping class.
        /// </summary>
        [CTTOrder(OrderRootDescription)]
        public string description { get; set; } = string.Empty;
    }
}
