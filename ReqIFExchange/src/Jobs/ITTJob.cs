/*
 * A disposable, cancellable background job that reports its status, can be marked finished, and
 * produces an ITTJobResult when run asynchronously.
 */
using ReqIFExchange.Jobs.Results;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ReqIFExchange.Jobs
{
    public interface ITTJob : IDisposable
    {
        string LogName { get; }

        CancellationToken CancellationToken { get; set; }
        
        CTTJobStatus GetStatus();

        void UpdateStatusToFinished();

        Task<ITTJobResult> RunAsync();
    }
}
