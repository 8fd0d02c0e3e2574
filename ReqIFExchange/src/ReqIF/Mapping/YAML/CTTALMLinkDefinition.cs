namespace ReqIFExchange.ReqIF.Mapping.YAML
{
    /// <summary>
    /// An empty or missing name leaves the link type unmapped.
    /// </summary>
    public class CTTALMLinkDefinition
    {
        /// <summary>
        /// The name of the HALM link definition that the link type maps to.
        /// </summary>
        public string? linkDefinition { get; set; }
    }
}
