/*
 * Prepares the directory for the database and brings its schema up to date before the context is
 * used.
 */
using System;
using System.IO;

using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace ReqIFExchange.Database
{
    public static class CTTReqIFDbInitializer
    {
        public const string DbDirectoryConfigKey = "PELROBEX:DbDirectory";

        /// <summary>
        /// Creates the configured directory before Migrate, which applies any pending migrations to
        /// the database.
        /// </summary>
        public static void Initialize(CTTReqIFDbContext dbContext, IConfiguration configuration)
        {
            string dbDirectory = CTTReqIFDbInitializer.BuildDbDirectory(configuration);
            if (!Directory.Exists(dbDirectory))
            {
                Directory.CreateDirectory(dbDirectory);
            }

            dbContext.Database.Migrate();
        }

        /// <summary>
        /// A relative setting is resolved against the current working directory, so data under
        /// /srv/app becomes /srv/app/data, while rooted paths pass through unchanged.
        /// </summary>
        public static string BuildDbDirectory(IConfiguration configuration)
        {
            string dbDirectory = configuration.GetValue<string>(CTTReqIFDbInitializer.DbDirectoryConfigKey);
            if (!Path.IsPathRooted(dbDirectory))
            {
                dbDirectory = Path.Combine(Environment.CurrentDirectory, dbDirectory);
            }

            return dbDirectory;
        }
    }
}
