using System.Diagnostics;
using System.Reflection;

namespace PELROBEXDotNetCore.Helpers;

/// <summary>
/// Allows one holder per machine of a named instance: it holds an exclusive lock on a file in the
/// temp directory until disposed. Another holder, in this process or another, waits up to the
/// timeout and then gets a TimeoutException.
/// </summary>
public sealed class CTTSingleSystemInstance : IDisposable
{
    private FileStream lockFile;

    /// <summary>
    /// A null name stands for the entry assembly's name.
    /// </summary>
    public CTTSingleSystemInstance(int timeoutMilliseconds, string instanceName = null)
    {
        var name = instanceName ?? Assembly.GetEntryAssembly()?.GetName().Name ?? "CTTSingleSystemInstance";
        var invalid = Path.GetInvalidFileNameChars();
        var path = Path.Combine(Path.GetTempPath(), new string(name.Select(x => invalid.Contains(x) ? '_' : x).ToArray()) + ".instance.lock");
        var stopwatch = Stopwatch.StartNew();
        while (lockFile == null)
        {
            try
            {
                lockFile = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                if (stopwatch.ElapsedMilliseconds >= timeoutMilliseconds)
                {
                    throw new TimeoutException($"Another instance of {name} is running.");
                }
                Thread.Sleep(50);
            }
        }
    }

    public void Dispose()
    {
        lockFile?.Dispose();
        lockFile = null;
    }
}
