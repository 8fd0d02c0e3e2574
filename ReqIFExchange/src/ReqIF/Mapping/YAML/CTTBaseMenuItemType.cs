namespace ReqIFExchange.ReqIF.Mapping.YAML
{
    using System;

    using YamlDotNet.Serialization;

    /// <summary>
    /// Base class that contain the PELROBEX Type
    /// </summary>
    public class CTTBaseMenuItemType
    {
        /// <summary>
        /// Corresponds to <seealso cref="CTTALMMenuItemType"/>
        /// </summary>
        [CTTOrder(10)]
        public CTTALMMenuItemType helixPELROBEXType { get; set; } = new CTTALMMenuItemType();
    }
}
