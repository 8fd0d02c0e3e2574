/*
 * Checks the running service through its HTTP API: the files created at start-up, the heartbeat
 * seen in the server's output, the status and usage-stats endpoints, session create, list and
 * delete, session errors, and unknown job IDs. Every test shares one service process with the
 * other service tests. Tests therefore find their own sessions in the list by a username that no
 * other test uses, and they assert only the shape of counts that other tests also change.
 */
using System.Net;
using System.Text.Json;
using PELROBEXDotNetCore;
using Xunit;

namespace ReqIFExchange.Tests.Service;

[Collection("Service")]
public class ServiceJobTests(ServiceFixture service)
{
    [Fact]
    public async Task StartCreatesTheDatabaseAndDefaultMappingAndTheHeartbeatReachesTheServer()
    {
        // These paths sit under WorkDirectory because the service runs with its copied folder as
        // the current directory; the service log becomes the failure message.
        Assert.True(File.Exists(Path.Combine(service.WorkDirectory, "ReqIFDb", "ReqIFExchange.db")), service.ServiceLog);
        Assert.True(File.Exists(Path.Combine(service.WorkDirectory, "DefaultMappings", "default_mapping.json")), service.ServiceLog);
        // The heartbeat's first call comes within about five seconds of the start.
        for (int i = 0; i < 60 && !service.ServerLines.Any(line => line.Contains("GetProductVersion")); i++)
            await Task.Delay(500);
        // The loop above waits at most 60 × 500 ms = 30 seconds; the test then needs a server line
        // that names GetProductVersion and ends in "-> 0".
        Assert.Contains(service.ServerLines, line => line.Contains("GetProductVersion") && line.EndsWith("-> 0"));
    }

    [Fact]
    public async Task ServiceStatusNamesTheRunningProcess()
    {
        JsonElement status = await ServiceFixture.Json(await service.Client.GetAsync("api/v1/servicestatus"));

        // The pid must equal the process the fixture started, so the answer comes from this
        // instance.
        Assert.Equal(service.ProcessId, status.GetProperty("pid").GetInt32());
        Assert.Equal("1.0.0.0", status.GetProperty("version").GetString());
        // Only non-negative, because other tests in the collection may have jobs running.
        Assert.True(status.GetProperty("activeJobCount").GetInt32() >= 0);
    }

    [Fact]
    public async Task UsageStatsAnswerWithTheFourCounts()
    {
        JsonElement stats = await ServiceFixture.Json(await service.Client.GetAsync("api/v1/usagestats"));

        // The commit tests store data in the same database, so only the shape is fixed here.
        Assert.Equal(new[] { "mappingCount", "importCount", "documentCount", "maxDocumentSize" }, stats.EnumerateObject().Select(x => x.Name));
        // The four names must appear in exactly this order, and each value must read as an Int64
        // of at least zero.
        Assert.All(stats.EnumerateObject(), x => Assert.True(x.Value.GetInt64() >= 0));
    }

    [Fact]
    public async Task SessionIsCreatedListedAndDestroyed()
    {
        var created = await service.Client.PostAsync("api/v1/sessions", service.SpawnSessionBody(service.CopySample(), "session-test"));
        Assert.Equal(HttpStatusCode.OK, created.StatusCode);
        // This ID is what later requests send in the x-session-id header.
        string sessionID = (await ServiceFixture.Json(created)).GetProperty("sessionID").GetString();

        var listed = (await ServiceFixture.Json(await service.Client.GetAsync("api/v1/sessions"))).EnumerateArray()
            .Single(x => x.GetProperty("username").GetString() == "session-test");
        // The session must have been opened on the sample data, whose project name appears in the
        // listing.
        Assert.Equal("ReqIF Sample Project", listed.GetProperty("projectName").GetString());

        // DELETE names the session through the header, not the path.
        var delete = new HttpRequestMessage(HttpMethod.Delete, "api/v1/sessions") { Headers = { { "x-session-id", sessionID } } };
        Assert.Equal(HttpStatusCode.OK, (await service.Client.SendAsync(delete)).StatusCode);
        Assert.DoesNotContain((await ServiceFixture.Json(await service.Client.GetAsync("api/v1/sessions"))).EnumerateArray(),
            x => x.GetProperty("username").GetString() == "session-test");
    }

    [Fact]
    public async Task SessionWithAMissingFolderOrAMalformedTokenAnswersWithTheErrorList()
    {
        var missing = await service.Client.PostAsync("api/v1/sessions", service.SpawnSessionBody("/no/such/reqif/folder", "missing-folder"));
        var malformed = await service.Client.PostAsync("api/v1/sessions", service.SpawnSessionBody(service.CopySample(), "bad-token", "not-a-token"));

        Assert.Equal(HttpStatusCode.BadRequest, missing.StatusCode);
        // The casts compare CmdStatus's numeric values with the cmdStat integers in the first
        // entry of the errors array.
        Assert.Equal((int)CmdStatus.FILENOTFOUND, (await ServiceFixture.Json(missing)).GetProperty("errors")[0].GetProperty("cmdStat").GetInt32());
        Assert.Equal(HttpStatusCode.InternalServerError, malformed.StatusCode);
        Assert.Equal((int)CmdStatus.UNKNOWNERROR, (await ServiceFixture.Json(malformed)).GetProperty("errors")[0].GetProperty("cmdStat").GetInt32());
        // Neither failed session stays behind (the one with the malformed token never got its username).
        Assert.DoesNotContain((await ServiceFixture.Json(await service.Client.GetAsync("api/v1/sessions"))).EnumerateArray(),
            x => x.GetProperty("username").GetString() is "missing-folder" or null);
    }

    [Fact]
    public async Task UnknownJobIsNotFoundAndDeletesQuietly()
    {
        // A fresh GUID, so no job that exists can match.
        string job = "api/v1/jobs/" + Guid.NewGuid();

        Assert.Equal(HttpStatusCode.NotFound, (await service.Client.GetAsync(job)).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await service.Client.GetAsync(job + "/status")).StatusCode);
        // Deleting an unknown job still answers OK, while both GETs answer 404.
        Assert.Equal(HttpStatusCode.OK, (await service.Client.DeleteAsync(job)).StatusCode);
    }
}
