/*
 * Starts two dotnet processes once for the whole test collection: first the PELROBEX server on a
 * port the OS picks, then the service, which is pointed at that server's port. Tests receive an
 * HttpClient, the server's session token and the service's captured output. The constructor reads
 * the token and the port from the server's first two output lines. Only then does it hand the rest
 * of that output to a background reader, and it waits until the service answers its status
 * endpoint. Dispose asks the service to shut down and then deletes every folder this fixture
 * copied.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using Xunit;

namespace ReqIFExchange.Tests.Service;

/// <summary>
/// Starts the stand-in server and the built service once for the "Service" collection, as the README starts them: the
/// service runs from a copy of its output folder (its current directory) with --standalone, and is shut down through
/// its API at the end. The service allows one instance per machine, so every test that needs it shares this one.
/// </summary>
public sealed class ServiceFixture : IDisposable
{
    readonly Process server;
    readonly Process service;
    /// <summary>
    /// Written by the background reader of the service's output and read by tests, so every access
    /// locks on this builder.
    /// </summary>
    readonly StringBuilder serviceLog = new();
    /// <summary>
    /// Every folder CopySample hands out, collected so Dispose can delete them.
    /// </summary>
    readonly ConcurrentBag<string> samples = new();

    public ConcurrentQueue<string> ServerLines { get; } = new();
    public string Token { get; }
    public string WorkDirectory { get; }
    public int ProcessId => service.Id;
    public HttpClient Client { get; }

    public ServiceFixture()
    {
        // The test output folder is tests/ReqIFExchange.Tests/bin/<Configuration>/<tfm>/.
        var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
        // Climbs five levels from .../tests/ReqIFExchange.Tests/bin/<Configuration>/<tfm>:
        // <Configuration>, bin, ReqIFExchange.Tests, tests, then the repository root.
        string root = output.Parent.Parent.Parent.Parent.Parent.FullName;
        // Maps a project folder to its output for the same configuration and target framework as
        // this test run, e.g. "ReqIFExchange/src" gives
        // <root>/ReqIFExchange/src/bin/<Configuration>/<tfm>.
        string Built(string project) => Path.Combine(root, project, "bin", output.Parent.Name, output.Name);

        server = Start(Path.Combine(Built("stubs/PELROBEXServer"), "PELROBEXServer.dll"), null, "--port", "0");
        // These two ReadLine calls must come before the reader task below starts, or it would
        // consume the token and port lines; the port is whatever follows the last colon of the
        // second line.
        Token = server.StandardOutput.ReadLine().Replace("Session token: ", "");
        string serverPort = server.StandardOutput.ReadLine().Split(':').Last();
        // Keeps draining the server's output so its pipe never fills, and queues each line for
        // tests to search.
        Task.Run(() => { for (string line; (line = server.StandardOutput.ReadLine()) != null;) ServerLines.Enqueue(line); });

        WorkDirectory = CopyDirectory(Built("ReqIFExchange/src"), "reqif-service-");
        // Binding to port 0 makes the OS pick a free loopback port, which is released again so the
        // service can bind it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // The copied folder is the working directory, so files the service creates land under
        // WorkDirectory.
        service = Start(Path.Combine(WorkDirectory, "ReqIFExchange.dll"), WorkDirectory,
            "--standalone", "--urls", $"http://127.0.0.1:{port}", $"--PELROBEX:ServerPort={serverPort}");
        // Same draining as for the server, but the lines go into serviceLog under its lock.
        Task.Run(() => { for (string line; (line = service.StandardOutput.ReadLine()) != null;) lock (serviceLog) serviceLog.AppendLine(line); });

        Client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/") };
        // Polls every 250 ms for up to 60 seconds, and stops at once with the captured log if the
        // process has already exited.
        var deadline = DateTime.UtcNow.AddSeconds(60);
        while (!Answers())
        {
            if (service.HasExited || DateTime.UtcNow > deadline)
                throw new InvalidOperationException("The service did not start:\n" + ServiceLog);
            Thread.Sleep(250);
        }
    }

    public string ServiceLog { get { lock (serviceLog) return serviceLog.ToString(); } }

    /// <summary>A fresh copy of the sample ReqIF folder (tests/ReqIFExchange.Tests/Data).</summary>
    public string CopySample()
    {
        string copy = CopyDirectory(Path.Combine(AppContext.BaseDirectory, "Data"), "reqif-data-");
        samples.Add(copy);
        return copy;
    }

    /// <summary>
    /// JSON body for POST api/v1/sessions; token falls back to the server's real token, so only a
    /// test of a bad token passes one, and all security lists are empty.
    /// </summary>
    public StringContent SpawnSessionBody(string reqIFDirectory, string username, string token = null) => new(JsonSerializer.Serialize(new
    {
        reqIFDirectory, pelrobexAuthToken = token ?? Token, username, reqIFFileName = "sample.reqif", localeName = "en-US",
        timeZoneID = "UTC", secondsFromGMTOffset = 0,
        security = new { commandSecurity = Array.Empty<int>(), subTypeCommandSecurity = Array.Empty<int>(), fieldSecurity = new { list = Array.Empty<int>(), subTypeLists = Array.Empty<int>() } }
    }), Encoding.UTF8, "application/json");

    public static async Task<JsonElement> Json(HttpResponseMessage response) => JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;

    public void Dispose()
    {
        // Wait returns after at most 10 seconds without throwing on timeout, and a failed request
        // arrives as an AggregateException that is ignored; the process then gets 20 more seconds
        // before it is killed.
        try { Client.PostAsync("api/v1/shutdown", null).Wait(10000); } catch (AggregateException) { }
        if (!service.WaitForExit(20000))
            service.Kill();
        server.Kill();
        Client.Dispose();
        // An IOException on one folder is swallowed, so the remaining folders are still deleted.
        foreach (string directory in samples.Append(WorkDirectory))
            try { Directory.Delete(directory, true); } catch (IOException) { }
    }

    bool Answers()
    {
        // Any success status means the service is up; a refused connection reaches .Result wrapped
        // in an AggregateException and counts as not yet up.
        try { return Client.GetAsync("api/v1/servicestatus").Result.IsSuccessStatusCode; }
        catch (AggregateException) { return false; }
    }

    static Process Start(string dll, string workingDirectory, params string[] args)
    {
        // Runs "dotnet <dll> <args...>"; ArgumentList passes each argument on its own, so paths
        // with spaces stay whole, and a null workingDirectory becomes "".
        var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, WorkingDirectory = workingDirectory ?? "" };
        info.ArgumentList.Add(dll);
        foreach (string arg in args)
            info.ArgumentList.Add(arg);
        return Process.Start(info);
    }

    static string CopyDirectory(string source, string prefix)
    {
        // The GUID in "N" format (32 hex digits, no dashes) gives each copy its own folder under
        // the temp path.
        string target = Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N"));
        // Only files are copied, and each file creates its own parent folders, so empty source
        // folders are not reproduced.
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(target, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        return target;
    }
}
