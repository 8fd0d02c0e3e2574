/*
 * Tracks jobs by CTTJobID: adds and cancels them, reports their status, hands out and destroys
 * results, and also performs background maintenance.
 */
using ReqIFExchange.Jobs.Results;
using System;

namespace ReqIFExchange.Jobs
{
    public interface ITTJobManager : IDisposable, ITTBackgroundMaintenance
    {
        CTTJobID AddJob(ITTJob job);
        void CancelJob(CTTJobID id);
        ITTJobResult ConsumeJobResult(CTTJobID id);
        void DestroyJob(CTTJobID id);
        CTTJobStatus GetJobStatus(CTTJobID id);
    }
}
