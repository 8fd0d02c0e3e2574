/*
 * Adapts an ITTBackgroundMaintenance service to the base class's hosted loop. Each active
 * iteration calls the service's PerformMaintenanceWork, and the constructor sets the loop interval
 * from the service's MaintenanceInterval.
 */
using Microsoft.Extensions.Hosting;

namespace ReqIFExchange
{
   public class CTTServiceMaintenanceWrapper<T> : CTTBackgroundServiceBase where T : ITTBackgroundMaintenance
   {
      readonly ITTBackgroundMaintenance service;

      public CTTServiceMaintenanceWrapper(T service,IHostApplicationLifetime applicationLifetime) 
         : base(applicationLifetime)
      {
         this.service = service;
         ServiceLoopInterval = service.MaintenanceInterval;
      }

      protected override void RunServiceLoopIteration()
      {
         service.PerformMaintenanceWork();
      }
   }
}
