/*
 * Runs the mapping generation job and the target information page against the shared service.
 * Generation reads the sample ReqIF in a copied folder and writes a YAML mapping next to it,
 * giving each object type's attributes default field codes; the first test parses that YAML with
 * YamlDotNet. Other tests cover an attribute without a long name, a broken project default mapping
 * file, a session whose security hides a type and a field from the page, and requests without a
 * valid session.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using PELROBEXDotNetCore;
using Xunit;
using YamlDotNet.RepresentationModel;

namespace ReqIFExchange.Tests.Service;

[Collection("Service")]
public class GenerateMappingTests(ServiceFixture service)
{
    [Fact]
    public async Task GeneratedMappingNamesTheSampleTypesAndTheDefaultMappedFields()
    {
        string folder = service.CopySample();
        string session = await Session(service.SpawnSessionBody(folder, "generate-test"));

        var started = await service.Client.SendAsync(Post("api/v1/mappings/generate", session));
        string job = "api/v1/jobs/" + (await ServiceFixture.Json(started)).GetProperty("jobID").GetString();
        JsonElement status;
        // The loop condition has no bound; the assert inside fails after 100 polls (about 10
        // seconds) and reports the last status.
        for (int i = 0; !(status = await ServiceFixture.Json(await service.Client.GetAsync(job + "/status"))).GetProperty("complete").GetBoolean(); i++)
        {
            Assert.True(i < 100, status.GetRawText());
            await Task.Delay(100);
        }
        var result = await service.Client.SendAsync(new HttpRequestMessage(HttpMethod.Get, job) { Headers = { { "x-session-id", session } } });
        Assert.Equal(HttpStatusCode.OK, result.StatusCode);
        // The job result gives the path of the written YAML file.
        string path = (await ServiceFixture.Json(result)).GetProperty("mappingFilePath").GetString();

        // The sample yields 4 processed items.
        Assert.Equal(4, status.GetProperty("itemsProcessed").GetInt32());
        Assert.Equal(folder, Path.GetDirectoryName(path));
        var yaml = new YamlStream();
        yaml.Load(new StringReader(File.ReadAllText(path)));
        var root = (YamlMappingNode)yaml.Documents[0].RootNode;
        var types = ((YamlSequenceNode)root["objectTypes"]).Cast<YamlMappingNode>().ToDictionary(x => x["reqifID"].ToString());
        // The keys are compared as a sequence, so this also checks the order in which the types
        // were added.
        Assert.Equal(["SOT-REQ", "SOT-INFO"], types.Keys);
        string FieldCode(string type, string attribute) => ((YamlSequenceNode)types[type]["fieldTypes"]).Cast<YamlMappingNode>()
            .Single(x => x["reqifID"].ToString() == attribute)["HALMMapping"]["fieldCode"].ToString();
        Assert.Equal("RQDSC", FieldCode("SOT-REQ", "AD-REQ-TEXT"));
        Assert.Equal("RQSUM", FieldCode("SOT-INFO", "AD-INFO-TITLE"));
        // An attribute with no default mapping gets an empty field code instead of being left out.
        Assert.Equal("", FieldCode("SOT-REQ", "AD-REQ-EFFORT"));
        // The third field type of SOT-REQ carries three menu item mappings.
        Assert.Equal(3, ((YamlSequenceNode)((YamlMappingNode)((YamlSequenceNode)types["SOT-REQ"]["fieldTypes"])[2])["menuItemMapping"]).Children.Count);
        Assert.Equal("SPT-DOC", root["documentInfo"]["documentTypes"][0]["reqifID"].ToString());
        Assert.Equal("SRT-TRACE", root["linkTypes"][0]["reqifID"].ToString());
    }

    [Fact]
    public async Task AnAttributeWithoutALongNameIsGeneratedAndABrokenProjectMappingFileIsKept()
    {
        // The format allows an AttributeDefinition without LONG-NAME; the default mapping is looked up by that name.
        string folder = service.CopySample();
        string reqif = Path.Combine(folder, "sample.reqif");
        // Removing the LONG-NAME attribute leaves the Priority attribute definition without a
        // name.
        File.WriteAllText(reqif, File.ReadAllText(reqif).Replace(" LONG-NAME=\"Priority\"", ""));
        var (status, result) = await Generate(await Session(service.SpawnSessionBody(folder, "generate-no-long-name")));
        Assert.Equal(HttpStatusCode.OK, status);
        Assert.Contains("mappingFilePath", result);

        // The project's default mapping file with a syntax error fails the job and is not overwritten with the defaults.
        string projectFile = Path.Combine(service.WorkDirectory, "DefaultMappings", "default_mapping_5b0c3f2e8d414c6a9e271f3a7d9b6c05.json");
        // The JSON stops in the middle of an object, so parsing it fails.
        const string broken = "{\"RequirementFields\": [ {\"ReqIFName\": \"Priority\", ";
        File.WriteAllText(projectFile, broken);
        try
        {
            (status, _) = await Generate(await Session(service.SpawnSessionBody(service.CopySample(), "generate-broken-file")));
            Assert.Equal(HttpStatusCode.InternalServerError, status);
            // The file still holds the broken text after the failed job.
            Assert.Equal(broken, File.ReadAllText(projectFile));
        }
        finally
        {
            // Deleting the file in finally keeps it from affecting later tests even when an assert
            // fails.
            File.Delete(projectFile);
        }
    }

    [Fact]
    public async Task TargetInformationPageListsWhatTheSessionMayImportInto()
    {
        // ReqIFImport allowed in general but not for the "Functional" type (3); "Weight" (13) is view-only.
        var allowed = Enumerable.Range(0, 396).Select(i => i == (int)PELROBEXDotNetCore.Security.CTTCommandSecurity.ReqIFImport).ToArray();
        // The session body is built by hand so that it can carry a security block with command,
        // subtype and field restrictions.
        string session = await Session(new StringContent(JsonSerializer.Serialize(new
        {
            reqIFDirectory = service.CopySample(), pelrobexAuthToken = service.Token, username = "page-test", reqIFFileName = "sample.reqif",
            localeName = "en-US", timeZoneID = "UTC", secondsFromGMTOffset = 0,
            security = new
            {
                commandSecurity = allowed, subTypeCommandSecurity = new[] { new { subtypeID = 3, subTypeSecurity = new bool[396] } },
                fieldSecurity = new { list = new[] { new { entityType = (int)TableID.Requirements, fieldID = 13, addRestriction = 0, editRestriction = 1 } }, subTypeLists = Array.Empty<int>() }
            }
        }), Encoding.UTF8, "application/json"));

        // The page is requested with POST and a JSON body naming the user.
        var page = await service.Client.SendAsync(Post("MappingTargetIdentification/MappingTargetInformation", session, "{\"username\":\"page-test\"}"));
        string html = await page.Content.ReadAsStringAsync();

        Assert.Equal(HttpStatusCode.OK, page.StatusCode);
        Assert.Contains("<h3>Project: ReqIF Sample Project</h3>", html);
        Assert.Contains("<td>RQSUM</td>", html);
        Assert.Contains("<li>Requirement</li>", html);
        Assert.Contains("<li>High</li>", html);
        Assert.Contains("Parent/Child", html);
        // The denied subtype is left out of the list, and RQWGT does not appear on the page.
        Assert.DoesNotContain("<li>Functional</li>", html);
        Assert.DoesNotContain("RQWGT", html);
    }

    [Fact]
    public async Task WithoutASessionBothJobsAnswer401()
    {
        // Each route is tried with no session header and with a random GUID that names no session.
        foreach (string route in new[] { "api/v1/mappings/generate", "MappingTargetIdentification/MappingTargetInformation" })
        foreach (string session in new[] { null, Guid.NewGuid().ToString() })
        {
            var response = await service.Client.SendAsync(Post(route, session, "{}"));
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
            // Both cases answer 401, with INVALIDSESSION as the cmdStat in the error body.
            Assert.Equal((int)CmdStatus.INVALIDSESSION, (await ServiceFixture.Json(response)).GetProperty("errors")[0].GetProperty("cmdStat").GetInt32());
        }
    }

    /// <summary>
    /// Unlike the first test, this gives up after 100 polls, fetches the result either way and
    /// returns its status and body for the caller to check.
    /// </summary>
    async Task<(HttpStatusCode, string)> Generate(string session)
    {
        var started = await service.Client.SendAsync(Post("api/v1/mappings/generate", session, "{}"));
        string job = "api/v1/jobs/" + (await ServiceFixture.Json(started)).GetProperty("jobID").GetString();
        for (int i = 0; i < 100 && !(await ServiceFixture.Json(await service.Client.GetAsync(job + "/status"))).GetProperty("complete").GetBoolean(); i++)
            await Task.Delay(100);
        var result = await service.Client.SendAsync(new HttpRequestMessage(HttpMethod.Get, job) { Headers = { { "x-session-id", session } } });
        return (result.StatusCode, await result.Content.ReadAsStringAsync());
    }

    async Task<string> Session(HttpContent body) =>
        (await ServiceFixture.Json(await service.Client.PostAsync("api/v1/sessions", body))).GetProperty("sessionID").GetString();

    /// <summary>
    /// The header and the content are added only when given, so a request can be sent with no
    /// session or with no body.
    /// </summary>
    static HttpRequestMessage Post(string route, string session, string json = null)
    {
        var request = new HttpRequestMessage(HttpMethod.Post, route);
        if (session != null)
            request.Headers.Add("x-session-id", session);
        if (json != null)
            request.Content = new StringContent(json, Encoding.UTF8, "application/json");
        return request;
    }
}
