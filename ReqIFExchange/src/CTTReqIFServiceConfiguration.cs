using System;
using System.Linq;
using PELROBEXNetworkDotNet;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using ReqIFExchange.Database;
using System.IO;
using ReqIFExchange.Win;

namespace ReqIFExchange
{
    public class CTTReqIFServiceConfiguration : ITTReqIFServiceConfiguration
    {
        public const string DefaultConnectionName = "DefaultConnection";
        /// <summary>
        /// Placeholder in the connection string, replaced with the directory that
        /// CTTReqIFDbInitializer.BuildDbDirectory returns.
        /// </summary>
        const string DbDirectoryReplaceString = @"{TTDbDirectory}";
        public const string ConfigKeyRSAEncryption = "PELROBEX:RSAEncryption";

        private readonly ILogger logger;
        private readonly ILoggerFactory loggerFactory;
        private readonly IConfiguration configuration;
        private readonly object rsaKeyFileLock = new object();
        /// <summary>
        /// Volatile because callers set it and other threads read it without a lock. It only
        /// matters when the mode is Auto.
        /// </summary>
        private volatile bool internalUseRSAEncryption;

        /// <summary>
        /// Cached key text and its file write time, both guarded by rsaKeyFileLock. A null time
        /// means the key has not been read successfully yet.
        /// </summary>
        private string rsaKeyFileContent;
        private DateTimeOffset? rsaKeyFileLastModified;

        public CTTReqIFServiceConfiguration(IConfiguration configuration, ILoggerFactory loggerFactory)
        {
            this.configuration = configuration;
            this.loggerFactory = loggerFactory;
            logger = loggerFactory.CreateLogger<CTTReqIFServiceConfiguration>();
        }

        /// <summary>
        /// The port comes from the Windows registry, or from the setting PELROBEX:ServerPort on other
        /// hosts. The RSA key may be null when encryption is off or the key file could not be read.
        /// </summary>
        public CTTServerConnectionInfo PELROBEXServerInfo
        {
            get
            {
                if (OperatingSystem.IsWindows())
                {
                    var registry = new CTTRegistry();
                    string rsaKey = LoadRSAKey();
                    // The registry lookup yields port 0 when neither registry view holds the key.
                    return new CTTServerConnectionInfo("127.0.0.1", registry.LoadPELROBEXServerPort(), rsaKey);
                }
                return new CTTServerConnectionInfo("127.0.0.1", configuration.GetValue<ushort>("PELROBEX:ServerPort"), LoadRSAKey());
            }
        }

        public bool UseRSAEncryption
        {
            get
            {
                var mode = RSAEncryptionMode;
                // && binds tighter than ||, so RSAKey always gives true, NoRSAKey always gives
                // false, and Auto follows the flag. For example, NoRSAKey with the flag set to
                // true gives false.
                return internalUseRSAEncryption && mode == RSAKeyMode.Auto || mode == RSAKeyMode.RSAKey;
            }
            set => internalUseRSAEncryption = value;
        }

        public enum RSAKeyMode
        {
            Auto,
            RSAKey,
            NoRSAKey
        }

        public virtual RSAKeyMode RSAEncryptionMode
        {
            // Read again on every access, not cached, and virtual so a subclass can supply the
            // mode another way.
            get
            {
                var setting = RSAKeyMode.Auto;
                try
                {
                    // A missing key gives default(RSAKeyMode), which is Auto. A value that is not
                    // a member name throws, and Auto is kept.
                    setting = configuration.GetValue<RSAKeyMode>(ConfigKeyRSAEncryption);
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, $"Cannot read" +
                        $"{ConfigKeyRSAEncryption} from the settings file. Defaulting to {setting}.");
                }

                return setting;
            }
        }

        /// <summary>
        /// Static so that AddDbContext can call it before any configuration singleton exists. If
        /// DefaultConnection is missing, the Replace call throws.
        /// </summary>
        public static void InitializeDbContextOptionsBuilder(IConfiguration inConfiguration, DbContextOptionsBuilder optionsBuilder)
        {
            String connectionString = inConfiguration.GetConnectionString(DefaultConnectionName);
            String ttDbDirectory = CTTReqIFDbInitializer.BuildDbDirectory(inConfiguration);

            connectionString = connectionString.Replace(DbDirectoryReplaceString, ttDbDirectory);
            optionsBuilder.UseSqlite(connectionString);
        }

        public DbContextOptionsBuilder<CTTReqIFDbContext> CreateDbContextOptionsBuilder()
        {
            var optionsBuilder = new DbContextOptionsBuilder<CTTReqIFDbContext>();
            InitializeDbContextOptionsBuilder(configuration, optionsBuilder);
            return optionsBuilder;
        }

        /// <summary>
        /// Each call builds a new context, and the caller must dispose it.
        /// </summary>
        public CTTReqIFDbContext CreateDbContext() => new CTTReqIFDbContext(
            this.CreateDbContextOptionsBuilder().Options,
            loggerFactory
        );

        string LoadRSAKey()
        {
            String rsaKey = null;

            if (UseRSAEncryption)
            {
               lock(rsaKeyFileLock)
               {
                  // Relative path, resolved against the process's current directory.
                  string filePath = @"..\rsakeys\publicKey";
                  try
                  {
                     // For a missing file this returns a fixed early time instead of throwing.
                     // ReadAllText then throws, or, if a key was already cached, the cached key
                     // keeps being returned.
                     var lastModified = File.GetLastWriteTimeUtc(filePath);
                     // The file is re-read only when its write time moves forward, so an unchanged
                     // key is served from memory. The time is stored only after a successful read,
                     // so a failed read is tried again on the next call.
                     if(rsaKeyFileLastModified == null || lastModified > rsaKeyFileLastModified)
                     {
                        rsaKeyFileContent = File.ReadAllText(filePath);
                        rsaKeyFileLastModified = lastModified;
                     }
                     rsaKey = rsaKeyFileContent;
                  }
                  catch(Exception ex)
                  {
                     // After any failure rsaKey stays null, so the connection info carries no key.
                     logger.LogError(ex,"Failed to load RSA key file from {fullPath}", Path.GetFullPath(filePath));
                  }
               }
            }

            return rsaKey;
        }
    }
}
