using System.Diagnostics;
using BelveNor;
using PELROBEXNetworkDotNet.Constants;

namespace ReqIFExchange.Tests.BelveNor;

/// <summary>
/// Starts the built stand-in server (stubs/PELROBEXServer) on a free port for one test class.
/// </summary>
public sealed class StandInServer : IDisposable
{
    readonly Process process;

    public ushort Port { get; }

    public string Token { get; }

    public StandInServer()
    {
        // The test output folder is tests/ReqIFExchange.Tests/bin/<Configuration>/<tfm>/.
        var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
        string root = output.Parent.Parent.Parent.Parent.Parent.FullName;
        string dll = Path.Combine(root, "stubs", "PELROBEXServer", "bin", output.Parent.Name, output.Name, "PELROBEXServer.dll");
        process = Process.Start(new ProcessStartInfo("dotnet") { ArgumentList = { dll, "--port", "0" }, RedirectStandardOutput = true });
        Token = process.StandardOutput.ReadLine().Replace("Session token: ", "");
        Port = ushort.Parse(process.StandardOutput.ReadLine().Split(':').Last());
        // Keep reading so the server never blocks on a full output pipe.
        Task.Run(() => process.StandardOutput.ReadToEnd());
    }

    public CTTRPCComms Comms() => new CTTRPCComms("127.0.0.1", Port, CTTRequestClientType.ClientReqIFService) { AuthToken = Token };

    public void Dispose()
    {
        process.Kill();
        process.Dispose();
    }
}
