namespace ReqIFExchange.ReqIF.Mapping.YAML
{
    using YamlDotNet.Serialization;

    /// <summary>
    /// Holds the menu item name for the helixPELROBEXType entry in CTTBaseMenuItemType.
    /// </summary>
    public class CTTALMMenuItemType
    {
        public string menuItemName { get; set; } = "";
    }
}
