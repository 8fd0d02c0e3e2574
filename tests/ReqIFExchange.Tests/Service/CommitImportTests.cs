/*
 * Drives the import service over HTTP: create a session on a copy of the sample folder, write a
 * mapping file, run the generate job, then run the commit job and check the server's log lines,
 * the HTML report, the mapping history and the usage stats. Each job starts with a POST that
 * returns a job ID, is polled on its status route until complete, then fetched with the session
 * header. The tests share one service through the "Service" collection, so counts are compared
 * against snapshots taken before each step.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using PELROBEXDotNetCore;
using Xunit;

namespace ReqIFExchange.Tests.Service;

/// <summary>
/// Session, validation against a mapping file, then the commit, as the client runs them. The mapping maps the ReqIF
/// text of requirements to the Summary, which the stand-in server requires: SO-3 has no text, so the server refuses it.
/// </summary>
[Collection("Service")]
public class CommitImportTests(ServiceFixture service)
{
    /// <summary>
    /// The raw string's indentation is measured from the closing quotes, so the YAML keeps its
    /// nesting; the information type maps its title to RQSUM as well, and the link type maps to a
    /// link definition.
    /// </summary>
    const string Mapping = """
        mappingConfiguration:
          description: Commit test
        documentInfo:
          documentTypes:
          - reqifID: SPT-DOC
        objectTypes:
        - reqifID: SOT-REQ
          HALMMapping:
            itemType: Requirement
          fieldTypes:
          - reqifID: AD-REQ-TEXT
            HALMMapping:
              fieldCode: RQSUM
        - reqifID: SOT-INFO
          HALMMapping:
            itemType: Information
          fieldTypes:
          - reqifID: AD-INFO-TITLE
            HALMMapping:
              fieldCode: RQSUM
        linkTypes:
        - reqifID: SRT-TRACE
          HALMMapping:
            linkDefinition: Satisfies
        """;

    [Fact]
    public async Task CommitCreatesTheItemsOnTheServerReportsWhatCameBackAndStoresTheMapping()
    {
        (string session, string mappingName) = await ValidatedSession(service.CopySample(), null);
        // ServerLines keeps growing as the server logs, so only lines past this count belong to
        // this commit.
        int before = service.ServerLines.Count;

        // A successful commit job returns an empty JSON object.
        Assert.Equal("{}", (await RunJob(session, "api/v1/import/commit", new { ESigID = "" })).GetRawText());

        // In creation order: requirements, the document, the attachment, the document nodes, the links.
        string[] lines = [];
        // Polls up to 50 times, 100 ms apart, until five Create lines appear, allowing for lines
        // that arrive after the job result.
        for (int i = 0; i < 50 && lines.Length < 5; i++, await Task.Delay(100))
            lines = service.ServerLines.Skip(before).Where(x => x.Contains("Create")).ToArray();
        // Joining the lines into the message shows what did arrive when the count is wrong.
        Assert.True(lines.Length == 5, string.Join("\n", lines));
        // Four requirements are listed; the one numbered #2 failed, and the three capture groups
        // hold the IDs of the ones that were created, in order.
        Match requirements = Regex.Match(lines[0], @"Requirements: (\d+), (\d+), #2 failed \(The Summary field is required\.\), (\d+)$");
        Assert.True(requirements.Success, lines[0]);
        // Groups.Values starts with the whole match, so Skip(1) leaves just the three IDs.
        string[] ids = requirements.Groups.Values.Skip(1).Select(x => x.Value).ToArray();
        string document = Regex.Match(lines[1], @"RequirementDocuments: (\d+)$").Groups[1].Value;
        // The 79-byte attachment lands on the second created requirement.
        Assert.EndsWith($"'pic.png' (79 bytes) on Requirements {ids[1]}", lines[2]);
        // Each node is listed with its outline number and the requirement it points to: 1, 1.1 and
        // 2 map to the three created IDs in order.
        Assert.Matches($@"document {document}: created \d+ \(1 -> {ids[0]}\), \d+ \(1.1 -> {ids[1]}\), \d+ \(2 -> {ids[2]}\)$", lines[3]);
        // The one link goes from the third created requirement to the second.
        Assert.Matches($@"links: \d+ \({ids[2]} -> {ids[1]}\)$", lines[4]);

        // The counts are those of the items the server created.
        string report = await Report(session);
        // The \s* allows for whitespace between the table cells.
        Assert.Matches(@"<td>Documents</td>\s*<td>1</td>", report);
        Assert.Matches(@"<td>Requirements</td>\s*<td>3</td>", report);
        Assert.Matches(@"<td>Links</td>\s*<td>1</td>", report);
        // The report names the refused item by its identifier, followed by the server's message.
        Assert.Contains("identifier SO-3. The Summary field is required.", report);
        // The mapping stored from a new file appears in the history under the file name without
        // its extension.
        Assert.Contains(await History(session), x => x.GetProperty("filename").GetString() == mappingName);
    }

    [Fact]
    public async Task ASecondImportReusesTheMappingAndDocumentAndTheDeletedMappingLeavesTheHistory()
    {
        string sample = service.CopySample();
        (string first, string mappingName) = await ValidatedSession(sample, null);
        // Earlier tests have already imported into the shared service, so only differences from
        // this snapshot are checked.
        JsonElement stats = await Stats();
        await RunJob(first, "api/v1/import/commit", new { ESigID = "" });
        JsonElement afterFirst = await Stats();
        // The stored mapping's ID is looked up by its unique name, for the second validation and
        // for the delete.
        uint mappingID = (await History(first)).Single(x => x.GetProperty("filename").GetString() == mappingName).GetProperty("id").GetUInt32();

        // The same ReqIF file again, validated from the stored mapping: one more import, no new mapping or document.
        (string second, _) = await ValidatedSession(sample, mappingID);
        await RunJob(second, "api/v1/import/commit", new { ESigID = "" });
        JsonElement afterSecond = await Stats();

        Assert.Equal(Count(stats, "mappingCount") + 1, Count(afterFirst, "mappingCount"));
        Assert.Equal(Count(stats, "importCount") + 1, Count(afterFirst, "importCount"));
        Assert.True(Count(afterFirst, "documentCount") >= 1);
        Assert.Equal(Count(afterFirst, "mappingCount"), Count(afterSecond, "mappingCount"));
        Assert.Equal(Count(afterFirst, "importCount") + 1, Count(afterSecond, "importCount"));
        Assert.Equal(Count(afterFirst, "documentCount"), Count(afterSecond, "documentCount"));

        // Deleting a stored mapping answers 204, and the mapping then no longer appears in the
        // history.
        Assert.Equal(HttpStatusCode.NoContent, (await service.Client.DeleteAsync($"api/v1/mappings/{mappingID}")).StatusCode);
        Assert.DoesNotContain(await History(second), x => x.GetProperty("id").GetUInt32() == mappingID);
        // No stored mapping has the ID uint.MaxValue, so the delete answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await service.Client.DeleteAsync($"api/v1/mappings/{uint.MaxValue}")).StatusCode);
    }

    [Fact]
    public async Task NodesOfAnUnmappedTypeAreLeftOutOfTheDocumentAndTheCommitFinishes()
    {
        // Without SOT-REQ, SH-1's children SH-1-1 and SH-1-2 fail before the import; SH-1 and SH-2 remain.
        string sample = service.CopySample();
        string session = await Session(sample, service.Token);
        string mapping = Path.Combine(sample, "information-only.yaml");
        // The lazy [\s\S]*? with the lookahead removes only the SOT-REQ block, up to where the
        // SOT-INFO entry starts, and leaves the rest of the YAML intact.
        File.WriteAllText(mapping, Regex.Replace(Mapping, @"- reqifID: SOT-REQ[\s\S]*?(?=- reqifID: SOT-INFO)", ""));
        Assert.Equal("{}", (await RunJob(session, "api/v1/import/generate", new { mappingFilePath = mapping })).GetRawText());
        // The snapshot is taken after generate, so only lines from the commit are searched.
        int before = service.ServerLines.Count;

        Assert.Equal("{}", (await RunJob(session, "api/v1/import/commit", new { ESigID = "" })).GetRawText());

        string nodes = null;
        for (int i = 0; i < 50 && nodes == null; i++, await Task.Delay(100))
            nodes = service.ServerLines.Skip(before).FirstOrDefault(x => x.Contains("created"));
        // Only nodes 1 and 2 remain in the document.
        Assert.Matches(@"document \d+: created \d+ \(1 -> \d+\), \d+ \(2 -> \d+\)$", nodes);
    }

    [Fact]
    public async Task CommitBeforeAValidationIsAConflict()
    {
        string session = await Session(service.CopySample(), service.Token);

        // Committing straight after the session is created, with no generate job, is refused with
        // 409.
        var response = await Send(HttpMethod.Post, "api/v1/import/commit", session, new { ESigID = "" });

        Assert.Equal(HttpStatusCode.Conflict, response.StatusCode);
        Assert.Contains("did not validate", (await ServiceFixture.Json(response)).GetProperty("errors")[0].GetProperty("serverError").GetString());
    }

    [Fact]
    public async Task CommitWithAnExpiredTokenIsForbidden()
    {
        // Encodes text as unpadded base64url, the form JWT segments use.
        static string Part(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        string[] parts = service.Token.Split('.');
        // Decodes the payload segment: base64url characters are mapped back and padding is
        // restored to a multiple of four; a 22-character segment, for example, gets (4 - 2) % 4 =
        // 2 '=' signs.
        string payload = Encoding.UTF8.GetString(Convert.FromBase64String(parts[1].Replace('-', '+').Replace('_', '/') + new string('=', (4 - parts[1].Length % 4) % 4)));
        // Only the exp claim is changed, to one minute ago; header and signature segments are
        // reused as they are.
        string expired = $"{parts[0]}.{Part(Regex.Replace(payload, @"""exp"":\d+", $"\"exp\":{DateTimeOffset.UtcNow.AddMinutes(-1).ToUnixTimeSeconds()}"))}.{parts[2]}";
        (string session, _) = await ValidatedSession(service.CopySample(), null, expired);

        var response = await Send(HttpMethod.Post, "api/v1/import/commit", session, new { ESigID = "" });

        Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
        // The error's cmdStat carries the CmdStatus value as an int.
        Assert.Equal((int)CmdStatus.kSessionExpired, (await ServiceFixture.Json(response)).GetProperty("errors")[0].GetProperty("cmdStat").GetInt32());
    }

    /// <summary>A session on the sample whose import is validated, from a new mapping file or a stored mapping.</summary>
    async Task<(string session, string mappingName)> ValidatedSession(string sample, uint? previousMappingID, string token = null)
    {
        // Callers may pass their own token; otherwise the fixture's token is used.
        string session = await Session(sample, token ?? service.Token);
        // The GUID keeps each mapping file name unique, so a history lookup by name finds only
        // this test's mapping.
        string name = "commit-" + Guid.NewGuid().ToString("N");
        File.WriteAllText(Path.Combine(sample, name + ".yaml"), Mapping);
        // When a stored mapping ID is given, the generate job gets only that ID, and the YAML file
        // written above goes unused.
        object body = previousMappingID == null ? new { mappingFilePath = Path.Combine(sample, name + ".yaml") } : new { previousMappingID };
        Assert.Equal("{}", (await RunJob(session, "api/v1/import/generate", body)).GetRawText());
        return (session, name);
    }

    async Task<string> Session(string sample, string token)
    {
        var response = await service.Client.PostAsync("api/v1/sessions", service.SpawnSessionBody(sample, "commit-test", token));
        return (await ServiceFixture.Json(response)).GetProperty("sessionID").GetString();
    }

    async Task<JsonElement> RunJob(string session, string route, object body)
    {
        var started = await Send(HttpMethod.Post, route, session, body);
        string job = "api/v1/jobs/" + (await ServiceFixture.Json(started)).GetProperty("jobID").GetString();
        // Polls up to 120 times, 250 ms apart (about 30 seconds), without the session header; the
        // result is then fetched whether or not the job completed.
        for (int i = 0; i < 120 && !(await ServiceFixture.Json(await service.Client.GetAsync(job + "/status"))).GetProperty("complete").GetBoolean(); i++)
            await Task.Delay(250);
        var result = await Send(HttpMethod.Get, job, session, null);
        string text = await result.Content.ReadAsStringAsync();
        // The service log is added to the failure message to show errors on the service side.
        Assert.True(result.IsSuccessStatusCode, text + "\n" + service.ServiceLog);
        return JsonDocument.Parse(text).RootElement;
    }

    /// <summary>
    /// Each session-bound call carries the session ID in the x-session-id header; a null body sends
    /// no content.
    /// </summary>
    Task<HttpResponseMessage> Send(HttpMethod method, string route, string session, object body) => service.Client.SendAsync(new HttpRequestMessage(method, route)
    {
        Headers = { { "x-session-id", session } },
        Content = body == null ? null : new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json")
    });

    /// <summary>
    /// Returns the report's HTML as text, whatever the status code.
    /// </summary>
    async Task<string> Report(string session) => await (await Send(HttpMethod.Get, "ImportResultReport/ImportResultReport", session, null)).Content.ReadAsStringAsync();

    async Task<JsonElement[]> History(string session) =>
        (await ServiceFixture.Json(await Send(HttpMethod.Get, "api/v1/mappings/history", session, null))).GetProperty("mappings").EnumerateArray().ToArray();

    async Task<JsonElement> Stats() => await ServiceFixture.Json(await service.Client.GetAsync("api/v1/usagestats"));

    /// <summary>
    /// GetProperty throws if the stats lack the named count.
    /// </summary>
    static int Count(JsonElement stats, string name) => stats.GetProperty(name).GetInt32();
}
