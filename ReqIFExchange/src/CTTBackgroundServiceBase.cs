/*
 * Runs a derived class's synchronous work in a repeating loop that the host starts as a
 * BackgroundService. The loop interval is shared by the host's lifetime callbacks and the loop, so
 * every read and write goes through a lock. TimeSpan.MinValue means paused. The interval starts
 * paused, ApplicationStarted sets it to one minute, and stopping or stopped sets it back to
 * paused. Derived classes supply RunServiceLoopIteration, which is called once per active cycle.
 */
using Microsoft.Extensions.Hosting;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ReqIFExchange
{
   public abstract class CTTBackgroundServiceBase : BackgroundService
   {
      protected readonly IHostApplicationLifetime applicationLifetime;
      /// <summary>
      /// Guards serviceLoopInterval, because a TimeSpan read or write is not guaranteed to be
      /// atomic across threads.
      /// </summary>
      readonly object serviceLoopIntervalLock = new();
      TimeSpan serviceLoopInterval;
      public TimeSpan ServiceLoopInterval
      {
         get
         {
            TimeSpan interval;
            lock (serviceLoopIntervalLock)
            {
               interval = serviceLoopInterval;
            }
            return interval;
         }
         set
         {
            lock (serviceLoopIntervalLock)
            {
               serviceLoopInterval = value;
            }
         }
      }
      public CTTBackgroundServiceBase(IHostApplicationLifetime applicationLifetime)
      {
         this.applicationLifetime = applicationLifetime;
         this.applicationLifetime.ApplicationStarted.Register(()=>{
            ServiceLoopInterval = TimeSpan.FromMinutes(1);
         });
         this.applicationLifetime.ApplicationStopping.Register(()=>{
            ServiceLoopInterval = TimeSpan.MinValue;
         });
         this.applicationLifetime.ApplicationStopped.Register(()=>{
            ServiceLoopInterval = TimeSpan.MinValue;
         });   
         // The loop stays paused until the host raises ApplicationStarted, unless a derived
         // constructor assigns another value first.
         serviceLoopInterval = TimeSpan.MinValue;
      }
      protected override async Task ExecuteAsync(CancellationToken stoppingToken)
      {
         // When stoppingToken is cancelled, either Task.Delay below ends with
         // TaskCanceledException, and that ends ExecuteAsync.
         while (!stoppingToken.IsCancellationRequested)
         {
            // While disabled, the loop polls every five seconds instead of exiting, so a later
            // interval change still takes effect.
            // Read once: an iteration that stops the application sets the interval to MinValue,
            // which Task.Delay rejects.
            var interval = ServiceLoopInterval;
            if (interval != TimeSpan.MinValue)
            {
               // Runs before the wait, so the first work happens as soon as the interval becomes
               // valid.
               RunServiceLoopIteration();
               await Task.Delay(interval, stoppingToken);
            }
            else
            {
               await Task.Delay(TimeSpan.FromSeconds(5), stoppingToken);
            }
         }
      }
      protected abstract void RunServiceLoopIteration();
   }
}
