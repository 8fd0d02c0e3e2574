/*
 * Request body for committing an import, carrying only an ESigID string.
 */
namespace ReqIFExchange.Controllers.Params
{
    public class CTTImportCommitParams
    {
        public string ESigID { get; set; }
    }
}
