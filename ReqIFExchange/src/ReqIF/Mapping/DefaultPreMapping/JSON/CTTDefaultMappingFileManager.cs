/*
 * Reads and writes per-project default mapping JSON files in a shared directory. When a file is
 * missing, it is created with the built-in defaults and then read back. Read and write errors are
 * logged, and the result is null rather than an exception. `EnsureRootDefaultMappingFileExists`
 * sets the static directory that the one-argument project overload uses later.
 */
using Serilog;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace ReqIFExchange.ReqIF.Mapping.DefaultPreMapping.JSON
{
    public static class CTTDefaultMappingFileManager
    {
        public const string FilenameRoot = "default_mapping";

        public static string DefaultMappingDirectory { get; set; } = "DefaultMappings";
        /// <summary>
        /// Several ReqIF names map to the same field code with different priorities. For example,
        /// "RQDSC" is fed by Description at 0, Text at 10 and Name at 20. `ObjectTypes` and
        /// `LinkTypes` stay empty.
        /// </summary>
        private static readonly CTTDefaultMappingFile DefaultContents = new CTTDefaultMappingFile
        {
            RequirementFields = new List<CTTDefaultMappingField>
            {
                new CTTDefaultMappingField("ReqIF.ChapterName", "RQSUM", 0),
                new CTTDefaultMappingField("ReqIF.Description", "RQDSC", 0),
                new CTTDefaultMappingField("ReqIF.Text", "RQDSC", 10),
                new CTTDefaultMappingField("ReqIF.Name", "RQDSC", 20)
            },
            DocumentFields = new List<CTTDefaultMappingField>
            {
                new CTTDefaultMappingField("ReqIF.Name", "RDNAM", 0),
                new CTTDefaultMappingField("ReqIF.Description", "RDDSC", 0)
            },
            LinkFields = new List<CTTDefaultMappingField>
            {
                new CTTDefaultMappingField("ReqIF.Description", "COMMENT", 0),
                new CTTDefaultMappingField("ReqIF.Name", "COMMENT", 10)
            }
        };

        /// <summary>
        /// Changes the shared directory for every later call before creating or loading the root
        /// file (one with no project UUID); the loaded contents are discarded.
        /// </summary>
        public static async Task EnsureRootDefaultMappingFileExists(string directory)
        {
            DefaultMappingDirectory = directory;
            await LoadOrCreateSpecifiedMappingFile(DefaultMappingDirectory);
        }

        public static async Task<CTTDefaultMappingFile> LoadMappingFileForProject(string projectUUID)
        {
            return await LoadMappingFileForProject(projectUUID, DefaultMappingDirectory);
        }

        public static async Task<CTTDefaultMappingFile> LoadMappingFileForProject(string projectUUID, string rootDirectory)
        {
            return await LoadOrCreateSpecifiedMappingFile(rootDirectory, projectUUID);
        }

        /// <summary>
        /// Braces and hyphens are stripped from the UUID, so "{12-AB}" gives
        /// "default_mapping_12AB.json", and null gives "default_mapping.json".
        /// </summary>
        public static string GetFilename(string? projectUUID = null)
        {
            string baseName = FilenameRoot;
            if (projectUUID != null)
            {
                baseName += "_" + Regex.Replace(projectUUID, "[{\\-}]", "");
            }

            return baseName + ".json";
        }

        /// <summary>
        /// Returns null when the file can neither be read nor written, or exists but cannot be
        /// read. Write errors are only logged, so callers must handle null.
        /// </summary>
        private static async Task<CTTDefaultMappingFile?> LoadOrCreateSpecifiedMappingFile(string directory, string? projectUUID = null)
        {
            string filePath = $"{directory}{Path.DirectorySeparatorChar}{GetFilename(projectUUID)}";

            CTTDefaultMappingFile? defaultMappingFile = await LoadSpecifiedMappingFile(filePath);
            if (defaultMappingFile == null)
            {
                // We still need to create it.
                try
                {
                    Directory.CreateDirectory(directory);
                    // Only a missing file is written with the defaults; a file that exists but
                    // fails to load is left as it is.
                    if (!File.Exists(filePath))
                    {
                        // Null values are omitted, so an unset `FieldCode` or `TypeName` is left
                        // out of the JSON.
                        await File.WriteAllTextAsync(filePath, JsonConvert.SerializeObject(DefaultContents, Formatting.Indented, new JsonSerializerSettings
                        {
                            NullValueHandling = NullValueHandling.Ignore,
                        }));
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Failed to write default ReqIF type mapping file [{filePath}].", filePath);
                }

                // Reads again after the write attempt; the result is still null if the write
                // failed or the existing file cannot be parsed.
                defaultMappingFile = await LoadSpecifiedMappingFile(filePath);
            }

            return defaultMappingFile;
        }

        /// <summary>
        /// Returns null when the file is missing, cannot be read or parsed, or holds the JSON
        /// literal null.
        /// </summary>
        private static async Task<CTTDefaultMappingFile?> LoadSpecifiedMappingFile(string filePath)
        {
            CTTDefaultMappingFile? result = null;
            if (File.Exists(filePath))
            {
                try
                {
                    string contents = await File.ReadAllTextAsync(filePath);
                    result = JsonConvert.DeserializeObject<CTTDefaultMappingFile>(contents);
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Failed to load default ReqIF type mapping file [{filePath}].", filePath);
                }
            }

            return result;
        }
    }
}
