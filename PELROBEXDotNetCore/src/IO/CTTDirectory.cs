namespace PELROBEXDotNetCore.IO;

public static class CTTDirectory
{
    /// <summary>
    /// Full paths of the files in the directory and its subdirectories whose extension (with the
    /// dot) is in the set; the set's comparer decides about case.
    /// </summary>
    public static List<string> GetFiles(string directory, ISet<string> extensions) =>
        Directory.EnumerateFiles(directory, "*", SearchOption.AllDirectories)
            .Where(x => extensions.Contains(Path.GetExtension(x)))
            .ToList();
}
