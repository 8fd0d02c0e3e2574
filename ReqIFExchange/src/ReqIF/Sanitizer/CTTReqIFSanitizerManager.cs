using ReqIFExchange.ReqIF.Import;

namespace ReqIFExchange.ReqIF.Sanitizer;

/// <summary>
/// Rewrites a ReqIF file in place so it can be parsed, running each sanitizer in order on the same
/// text.
/// </summary>
public class CTTReqIFSanitizerManager
{
    private readonly CTTReqIFImportLog importLog;

    public CTTReqIFSanitizerManager(string filePath, CTTReqIFImportLog importLog)
    {
        FilePath = filePath;
        this.importLog = importLog;
        SetupSanitizers();
    }

    public string FilePath { get; private set; }

    //A list of the sanitizers to run.
    private readonly IList<ITTReqIFSanitizer> sanitizers = new List<ITTReqIFSanitizer>();

    public void Sanitize()
    {
        //Read the ReqIF file into memory
        var fileContents = File.ReadAllText(FilePath);
        // Keeps the starting text to compare against, so the file is rewritten only when some
        // sanitizer changed it.
        var startingValue = new string(fileContents);

        //For each sanitizer in my list, sanitize the file of invalid values.
        foreach (var sanitizer in sanitizers)
        {
            // Each sanitizer receives the output of the one before it.
            sanitizer.Sanitize(FilePath, ref fileContents);
        }

        //If any changes were made, write the updated file to disk.
        if (fileContents != startingValue)
        {
            File.WriteAllText(FilePath, fileContents);
        }
    }

    private void SetupSanitizers()
    {
        // Order matters because sanitizers run in the order added.
        sanitizers.Add(new CTTReqIFDateSanitizer(importLog));
    }
}
