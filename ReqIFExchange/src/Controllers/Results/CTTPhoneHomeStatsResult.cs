/*
 * Usage counts that UsageStatsController fills from the database and returns as JSON.
 */
namespace ReqIFExchange.Controllers.Results
{
    public class CTTPhoneHomeStatsResult
    {
        public int MappingCount { get; set; }
        public int ImportCount { get; set; }
        public int DocumentCount { get; set; }
        public int MaxDocumentSize { get; set; }
    }
}
