/*
 * Registers the application's services with the dependency-injection container and builds the HTTP
 * request pipeline. ASP.NET Core constructs Startup with the configuration, logger and hosting
 * environment, then calls ConfigureServices before Configure. ConfigureServices registers a
 * database context whose options are built from configuration, MVC, singleton job and session
 * managers, and hosted background services. Configure then sets the middleware order.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ReqIFExchange.Database;
using ReqIFExchange.Jobs;
using ReqIFExchange.RPC;
using ReqIFExchange.Session;
using Serilog;

namespace ReqIFExchange
{
    public class Startup
    {
        private readonly IConfiguration configuration;
        private readonly IHostingEnvironment env;
        private readonly ILogger<Startup> log;

        public Startup(IConfiguration configuration, ILogger<Startup> logger, IHostingEnvironment inEnv)
        {
            this.configuration = configuration;
            log = logger;
            env = inEnv;
        }

        /// <summary>
        /// This method gets called by the runtime. Use this method to add services to the container.
        /// </summary>
        public void ConfigureServices(IServiceCollection services)
        {
            services.AddMemoryCache();

            // Both the context and its options are registered as scoped, so each request scope
            // gets its own CTTReqIFDbContext instance.
            services.AddDbContext<CTTReqIFDbContext>(
                options => { CTTReqIFServiceConfiguration.InitializeDbContextOptionsBuilder(configuration, options); },
                ServiceLifetime.Scoped, ServiceLifetime.Scoped);

            services.AddMvc().SetCompatibilityVersion(Microsoft.AspNetCore.Mvc.CompatibilityVersion.Version_2_1);
            services.AddSingleton<ITTJobManager, CTTJobManager>();
            services.AddHostedService<CTTServiceMaintenanceWrapper<ITTJobManager>>();
            services.AddSingleton<ITTSessionManager, CTTSessionManager>();
            services.AddSingleton<ITTReqIFServiceConfiguration, CTTReqIFServiceConfiguration>();

            services.AddHostedService<CTTRPCServerHeartbeat>();
        }

        /// <summary>
        /// This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        /// </summary>
        public void Configure(IApplicationBuilder app, IHostingEnvironment inEnv)
        {
            // HSTS is added only outside Development, so browsers do not pin local development
            // hosts to HTTPS.
            if (!inEnv.IsDevelopment())
            {
                app.UseHsts();
            }

            // Middleware runs in registration order, so the exception handler comes first and can
            // catch errors from everything after it, re-executing the request at /error.
            app.UseExceptionHandler("/error");
            app.UseSerilogRequestLogging();
            app.UseHttpsRedirection();
            // MVC is registered last, so requests are logged and redirected to HTTPS before they
            // reach controllers.
            app.UseMvc();
        }
    }
}
