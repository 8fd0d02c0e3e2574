/*
 * Response carrying a newly started job's ID, stored as the string from CTTJobID.ToString.
 */
using ReqIFExchange.Jobs;

namespace ReqIFExchange.Controllers.Results
{
    public class CTTJobStartedResult
    {
        public CTTJobStartedResult(CTTJobID jobID)
        {
            this.jobID = jobID.ToString();
        }
        public string jobID { get; set; }
    }
}
