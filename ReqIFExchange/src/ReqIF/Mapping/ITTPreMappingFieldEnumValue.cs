namespace ReqIFExchange.ReqIF.Mapping
{
    /// <summary>
    /// Holds only the target menu item name, not the ReqIF-side value.
    /// </summary>
    public interface ITTPreMappingFieldEnumValue
    {
        /// <summary>
        /// Gets the mapped menu item name for the respective property.
        /// </summary>
        string HALMMenuItemName { get; }
    }
}
