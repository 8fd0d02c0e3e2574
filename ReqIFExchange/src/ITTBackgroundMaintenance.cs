/*
 * Contract for maintenance work, together with the interval between runs.
 */
using System;

namespace ReqIFExchange
{
    public interface ITTBackgroundMaintenance
    {
        TimeSpan MaintenanceInterval { get; }

        void PerformMaintenanceWork();
    }
}
