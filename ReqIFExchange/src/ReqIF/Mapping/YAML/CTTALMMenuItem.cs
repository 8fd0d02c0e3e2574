/*
 * YAML target naming the menu item that one enumeration value maps to.
 */
namespace ReqIFExchange.ReqIF.Mapping.YAML
{
    public class CTTALMMenuItem
    {
        public string menuItemName { get; set; } = string.Empty;
    }
}
