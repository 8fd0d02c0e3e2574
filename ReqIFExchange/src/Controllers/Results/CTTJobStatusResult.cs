/*
 * Snapshot of a job's progress for clients, copied from a CTTJobStatus when constructed.
 */
using ReqIFExchange.Jobs;

namespace ReqIFExchange.Controllers.Results
{
    public class CTTJobStatusResult
    {
        public CTTJobStatusResult(CTTJobStatus jobStatus)
        {
            this.message = jobStatus.Message;
            this.itemsProcessed = jobStatus.ItemsProcessed;
            this.totalItems = jobStatus.TotalItems;
            // complete is true only when State is Finished; every other RunStatus value yields
            // false.
            this.complete = jobStatus.State == CTTJobStatus.RunStatus.Finished;
        }
        public string message { get; set; }
        public uint itemsProcessed { get; set; }
        public uint totalItems { get; set; }
        public bool complete { get; set; }
    }
}
