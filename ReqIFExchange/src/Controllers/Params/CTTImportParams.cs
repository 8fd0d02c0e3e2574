namespace ReqIFExchange.Controllers.Params
{
    /// <summary>
    /// A missing previousMappingID stays null, which is distinct from an ID of zero.
    /// </summary>
    public class CTTImportParams
    {
        public string mappingFilePath { get; set; }
        /// <summary>
        /// The ID of a previous mapping used.
        /// </summary>
        public uint? previousMappingID { get; set; }
    }
}
