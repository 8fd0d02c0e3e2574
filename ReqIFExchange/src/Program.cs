/*
 * Starts the ReqIF web service. It builds configuration from the command line, JSON files and
 * environment variables, sets up Serilog from that configuration, and holds a single-instance
 * guard for the whole run. Inside the guard it checks that it runs in the expected application
 * directory. It then builds the ASP.NET Core application, initializes the SQLite database in a
 * scoped context, ensures the default mapping files exist, starts Kestrel and blocks until
 * shutdown. The exit code reports success, a second running instance or missing files, while any
 * other exception is logged and rethrown.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.IO;
using PELROBEXDotNetCore;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using PELROBEXDotNetCore.Helpers;
using Microsoft.EntityFrameworkCore;
using Serilog;
using System.Linq;
using Microsoft.Extensions.Logging;
using PELROBEXNetworkDotNet;
using Serilog.Events;
using ReqIFExchange.ReqIF.Mapping.DefaultPreMapping.JSON;
using ReqIFExchange.Database;
using ReqIFExchange.Helpers;
using ReqIFExchange.Jobs;
using ReqIFExchange.RPC;
using ReqIFExchange.Session;

namespace ReqIFExchange
{
   public class Program
   {
      /// <summary>
      /// Cast to int and returned from Main as the process exit code.
      /// </summary>
      enum ExitCode
      {
         Success = 0,
         DuplicateLaunchError = 1,
         UnhandledError = 2,
         MissingRequiredFiles = 3
      };

      /// <summary>
      /// Paths are relative to the current directory, one level up. An entry ending in "/" is
      /// checked as a directory, and any other entry as a file.
      /// </summary>
      static readonly List<string> RequiredLocationFiles = new List<string>()
      {
         @"../Perforce PELROBEX Server.exe",
         @"../TTServDb/"
      };

      public static int Main(string[] args)
      {
         // By default, we exit with no errors
         var exitCode = ExitCode.Success;

         try
         {
            // Configuration and the logger are set up before the instance guard, so the
            // TimeoutException handler below can already log.
            var appConfiguration =  LoadConfiguration( args );
            InitializeLogger( appConfiguration );

            // The guard is disposed only after WaitForShutdown returns. A TimeoutException from it
            // is reported as another running instance.
            using( new CTTSingleSystemInstance( 500, null ) )
            {
               if(VerifyStartupLocation( args ))
               {
                  Version version = Assembly.GetEntryAssembly().GetName().Version;
                  Log.Information( $"{Properties.Resources.ReqIFServiceName} version {version} is starting." );

                  using( var networkModule = new CTTALMNetworkModule() )
                  {
                     Log.Information( "PELROBEX Network version is {0}.", networkModule.Version );

                     var webApplication = BuildWebApplication( args, appConfiguration );

                     using( var scope = webApplication.Services.CreateScope() )
                     {      
                        var db = scope.ServiceProvider.GetRequiredService<CTTReqIFDbContext>();
                        // The database is initialized before Start, so no request is served before
                        // initialization. Disposing the scope disposes this context.
                        CTTReqIFDbInitializer.Initialize(db,appConfiguration);
                     }

                     var copyMappingFilesTask = CTTDefaultMappingFileManager.EnsureRootDefaultMappingFileExists("DefaultMappings");
                     // Blocks synchronously. A failure surfaces as AggregateException and reaches
                     // the general handler.
                     copyMappingFilesTask.Wait();
               
                     // Start is used instead of Run so the bound addresses can be logged before
                     // the call blocks in WaitForShutdown.
                     webApplication.Start();
                     var server = webApplication.Services.GetRequiredService<IServer>();

                     foreach(string address in server.Features.Get<IServerAddressesFeature>().Addresses)
                     {
                        Uri uriAddress = new Uri(address);
                        Log.Information(Properties.Resources.ReqIFServiceName + " started listening on " + uriAddress);
                     }

                     webApplication.WaitForShutdown();
                  }
               }
               else
               {
                  exitCode = ExitCode.MissingRequiredFiles;
               }
            }

            // Also reached on the MissingRequiredFiles path, so a stop message is logged on every
            // non-exception exit.
            LogServiceStoppedAndFlush();
         }
         catch( TimeoutException exception )
         {
            Log.Fatal( exception, $"{Properties.Resources.ReqIFServiceName} cannot start. Another instance of the service is running." );
            LogServiceStoppedAndFlush();
            exitCode = ExitCode.DuplicateLaunchError;
         }
         catch( Exception exception )
         {
            // Unhandled exceptions indicate a critical error
            Log.Fatal( exception, "Unhandled exception in " + Properties.Resources.ReqIFServiceName + "." );
            LogServiceStoppedAndFlush();
            // Rethrowing keeps the stack trace, and the process ends with the exception instead of
            // returning an exit code.
            throw;
         }
         return (int)exitCode;

      }
      public static bool VerifyStartupLocation(string[] args)
      {
         bool success = true;
         if(args.Contains("--standalone") || Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT") == "Development")
         {
            Log.Information("Skipping startup location verification because the " 
                  + Properties.Resources.ReqIFServiceName + " is running in standalone mode.");
         }
         else
         {
            foreach(string locationFile in RequiredLocationFiles)
            {
               if(locationFile.EndsWith("/"))
               {
                  // success is overwritten on each pass. The break keeps the first false value, so
                  // later entries are not checked.
                  success = Directory.Exists(locationFile);
               }
               else
               {
                  success = File.Exists(locationFile);
               }
               if(!success)
               {
                  // Example: "../TTServDb/" is trimmed to "../TTServDb", and the text after the
                  // last "/" gives "TTServDb".
                  string fileOrDirName = locationFile.TrimEnd('/');
                  fileOrDirName = fileOrDirName.Substring(fileOrDirName.LastIndexOf("/")+1);
                  Log.Error("{ServiceName} cannot start because it is not running in the {PerforcePELROBEX}" +
                     " application directory. Cannot find {fileOrDirName}"
                     , Properties.Resources.ReqIFServiceName, Resources.PELROBEXProductName, fileOrDirName);
                  break;
               }
            }
         }
         return success;
      }
      private static WebApplication BuildWebApplication(string[] args, IConfiguration appConfiguration)
      {
         // The switch is removed here for the same reason as in LoadConfiguration.
         var builder = WebApplication.CreateBuilder(args.Where(arg => arg != "--standalone").ToArray());

         builder.Services.AddMemoryCache();
         // Both the context and its options are scoped, so each request scope gets its own
         // context.
         builder.Services.AddDbContext<CTTReqIFDbContext>(options =>
         {
            CTTReqIFServiceConfiguration.InitializeDbContextOptionsBuilder(appConfiguration, options);
         },ServiceLifetime.Scoped, ServiceLifetime.Scoped);
         builder.Services.AddControllers(options =>
         {
            // Lets output formatters write straight to the response stream instead of buffering
            // the whole body first.
            options.SuppressOutputFormatterBuffering = true;
         });
         builder.Services.AddRazorPages().AddNewtonsoftJson();
         builder.Services.AddSingleton<ITTReqIFServiceConfiguration, CTTReqIFServiceConfiguration>();
         builder.Services.AddSingleton<ITTSessionManager, CTTSessionManager>();
         builder.Services.AddSingleton<ITTJobManager, CTTJobManager>();
         // Runs the job manager's maintenance work in the background loop. The wrapper is resolved
         // with the same ITTJobManager singleton that requests use.
         builder.Services.AddHostedService<CTTServiceMaintenanceWrapper<ITTJobManager>>();
         builder.Services.AddHostedService<CTTRPCServerHeartbeat>();

         // Adds the configuration already built in Main, so the web host also sees the
         // command-line, JSON and environment values.
         builder.WebHost.UseConfiguration(appConfiguration);
         builder.Host.UseSerilog();
         builder.WebHost.UseKestrel(serverOptions => 
         {
            serverOptions.ConfigureHttpsDefaults(listenOptions =>
            {
               // On other systems, HTTPS uses Kestrel's default certificate configuration.
               if(OperatingSystem.IsWindows())
               {
                  listenOptions.ServerCertificate = CTTSSLCertificateManager.BuildSelfSignedCertificate("HALM ReqIF Exchange Service", "<certificate-password>");
               }
            });
            }
         ); 

         var webApplication = builder.Build();
         webApplication.UseStaticFiles();
         webApplication.UseExceptionHandler("/error");
         webApplication.UseHttpsRedirection();
         webApplication.UseRouting();
         webApplication.MapControllers();
         webApplication.MapRazorPages();
         // HSTS is sent only outside Development, so local development is not pinned to HTTPS.
         if(!webApplication.Environment.IsDevelopment())
         {
            webApplication.UseHsts();
         }

         return webApplication;
      }

      static IConfiguration LoadConfiguration(string[] args)
      {
         var configurationBuilder = new ConfigurationBuilder();
         configurationBuilder.Sources.Clear();
         // The switch --standalone has no value: left in, the command-line provider would take the next argument as its value.
         args = args?.Where(arg => arg != "--standalone").ToArray();

         // Load values from command line first, since command-line values should override any other provider
         if(args != null)
         {
               configurationBuilder.AddCommandLine(args);
         }

         // Now load production or development configuration file based on the ASPNETCORE_ENVIRONMENT environment variable
         var environmentName = Environment.GetEnvironmentVariable( "ASPNETCORE_ENVIRONMENT" );
         // If ASPNETCORE_ENVIRONMENT is unset, the name becomes "appsettings..json". Since that
         // file is optional and absent, it is simply skipped.
         var appsettingsFile = $"appsettings.{environmentName}.json";

         // Later providers override earlier ones, so the command-line source added last takes
         // precedence over the JSON files and environment variables.
         return configurationBuilder.SetBasePath( Directory.GetCurrentDirectory() )
            .AddJsonFile( "appsettings.json", optional: true, reloadOnChange: true )
            .AddJsonFile( appsettingsFile, optional: true, reloadOnChange: true )
            .AddEnvironmentVariables()
            .AddCommandLine(args)
            .Build();
      }

      static void InitializeLogger(IConfiguration appConfiguration)
      {
         // Serilog reads its settings from the "Serilog" section of the combined configuration.
         Log.Logger = new LoggerConfiguration().ReadFrom.Configuration(appConfiguration).CreateLogger();
      }

      static void LogServiceStoppedAndFlush()
      {
         Log.Information( "ReqIF Service stopping." );
         // Flushes buffered events so the final messages are written before the process exits.
         Log.CloseAndFlush();
      }

   }

}
