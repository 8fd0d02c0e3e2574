namespace ReqIFExchange.Controllers.Params
{
    /// <summary>
    /// A null previousMappingID means no previous mapping, which is distinct from an ID of zero.
    /// </summary>
    public class CTTMappingGenerateParams
    {
        /// <summary>
        /// The ID of a previous mapping used.
        /// </summary>
        public uint? previousMappingID { get; set; }
    }
}
