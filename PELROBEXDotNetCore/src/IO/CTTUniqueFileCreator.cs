namespace PELROBEXDotNetCore.IO;

public static class CTTUniqueFileCreator
{
    /// <summary>
    /// Creates a new empty file named prefix + a unique part + extension in the directory and
    /// returns its path, or null when no file could be created. Characters not allowed in file
    /// names are replaced in the prefix.
    /// </summary>
    public static string CreateUniqueFile(string directory, string prefix, string extension)
    {
        var invalid = Path.GetInvalidFileNameChars();
        var safePrefix = new string(prefix.Select(x => invalid.Contains(x) ? '_' : x).ToArray());
        for (int attempt = 0; attempt < 10; attempt++)
        {
            var path = Path.Combine(directory, safePrefix + Guid.NewGuid().ToString("N").Substring(0, 8) + extension);
            try
            {
                new FileStream(path, FileMode.CreateNew, FileAccess.Write).Dispose();
                return path;
            }
            catch (IOException) when (File.Exists(path))
            {
            }
            catch (Exception)
            {
                return null;
            }
        }
        return null;
    }
}
