using BelveNor.Utility;
using System.Threading.Tasks;

namespace ReqIFExchange.Jobs
{
    /// <summary>
    /// A background task that can be performed after an import job has been successfully committed.
    /// </summary>
    public interface ITTPostCommitImportTask : ITTProgressEmitter
    {
        /// <summary>
        /// Progress from this work goes through the inherited ITTProgressEmitter.
        /// </summary>
        Task PerformPostCommitTaskAsync(CTTCommitImportJobParams commitImportParams);
    }
}
