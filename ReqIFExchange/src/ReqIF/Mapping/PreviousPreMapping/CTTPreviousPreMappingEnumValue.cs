namespace ReqIFExchange.ReqIF.Mapping.PreviousPreMapping
{
    /// <summary>
    /// Provides a previous mapping of an ReqIF enumeration value to a PELROBEX menu item.
    /// </summary>
    public class CTTPreviousPreMappingEnumValue : ITTPreMappingFieldEnumValue
    {
        /// <summary>
        /// Holds only the item name resolved from the live menu at population time.
        /// </summary>
        public CTTPreviousPreMappingEnumValue(string halmMenuItemName)
        {
            HALMMenuItemName = halmMenuItemName;
        }

        /// <summary>
        /// The localized name of the PELROBEX menu item that should be set in PELROBEX ReqIF export documents mapped with this mapping.
        /// </summary>
        public string HALMMenuItemName { get; }
    }
}
