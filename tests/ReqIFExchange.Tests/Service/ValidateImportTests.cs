/*
 * Runs validation jobs against a mapping and reads the validation report. Each test opens a
 * session on its own copy of the sample, usually generates a mapping through
 * api/v1/mappings/generate, and then posts a mapping file to api/v1/import/generate. JobResult
 * polls that job until it is complete and then reads its status code and body; a clean validation
 * returns "{}". Problems such as unknown fields or types do not fail the job: they show up only in
 * the HTML page at ValidationReport/ValidationReport for the same session. Post, Validate,
 * JobResult and Report carry every test through this flow.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace ReqIFExchange.Tests.Service;

/// <summary>Validating an import against a mapping (api/v1/import/generate) and the validation report page.</summary>
[Collection("Service")]
public class ValidateImportTests(ServiceFixture service)
{
    [Fact]
    public async Task GeneratedMappingValidatesAndTheReportShowsMappedTypesAndMessages()
    {
        // The mapping is generated by the service from this same sample, so it is expected to
        // validate without messages.
        var (session, mappingFile) = await SessionWithGeneratedMapping("validate-generated");

        var (status, result) = await Validate(session, new { mappingFilePath = mappingFile });
        Assert.Equal(HttpStatusCode.OK, status);
        Assert.Equal("{}", result);

        string report = await Report(session);
        Assert.Contains("ReqIF Requirements Document to PELROBEX Requirement Documents (1 item will be imported)", report);
        // The report is HTML-encoded, so the apostrophes around IDs appear as &#x27;.
        Assert.Contains("ReqIF &#x27;SH-2&#x27; SpecHierarchy is defined as a table", report);
    }

    [Fact]
    public async Task EditedMappingWithAnUnknownFieldAndTypeIsReported()
    {
        var (session, mappingFile) = await SessionWithGeneratedMapping("validate-edited");
        string yaml = File.ReadAllText(mappingFile);
        int types = 0;  // the sample's object types: SOT-REQ, then SOT-INFO
        // Regex.Replace calls the evaluator once per match in document order, so the first
        // itemType becomes Requirement and every later one becomes NoSuchType.
        yaml = Regex.Replace(yaml, "itemType: .*", _ => types++ == 0 ? "itemType: Requirement" : "itemType: NoSuchType");
        // Because "." does not match a newline, .* ends at the line end and \s+ spans the line
        // break and the indentation; $1 puts back that text and the reqifID line, so only the
        // fieldCode directly above AD-REQ-ID is renamed.
        yaml = Regex.Replace(yaml, @"fieldCode: .*(\s+reqifID: AD-REQ-ID)", "fieldCode: NOSUCHFIELD$1");
        string edited = Path.Combine(Path.GetDirectoryName(mappingFile), "edited.yaml");
        File.WriteAllText(edited, yaml);

        // The unknown names still give a job status of OK; the assertions on the report below are
        // where they show up.
        Assert.Equal(HttpStatusCode.OK, (await Validate(session, new { mappingFilePath = edited })).Status);

        string report = await Report(session);
        Assert.Contains("ReqIF Requirement to PELROBEX Requirement (2 items will be imported)", report);
        Assert.Contains("PELROBEX &#x27;NOSUCHFIELD&#x27; field because the field does not exist.", report);
        Assert.Contains("PELROBEX &#x27;NoSuchType&#x27; because the requirement type does not exist.", report);
    }

    [Fact]
    public async Task EmptyMappingSectionsAndAnEmptyEnumerationValueValidate()
    {
        string folder = service.CopySample();
        string reqif = Path.Combine(folder, "sample.reqif");
        // SO-3's priority selects no value; the mapping names AD-REQ-PRIO's menu field but leaves two mapping sections empty.
        File.WriteAllText(reqif, File.ReadAllText(reqif).Replace("<VALUES><ENUM-VALUE-REF>EV-PRIO-LOW</ENUM-VALUE-REF></VALUES>", "<VALUES></VALUES>"));
        string mapping = Path.Combine(folder, "empty-sections.yaml");
        // In a raw string literal the indentation of the closing quotes is removed, so the YAML
        // keys start at column zero.
        File.WriteAllText(mapping, """
            objectTypes:
            - reqifID: SOT-REQ
              HALMMapping:
                itemType: Requirement
              fieldTypes:
              - reqifID: AD-REQ-PRIO
                HALMMapping:
                  fieldCode: RQPRI
                menuItemMapping:
                - reqifID: EV-PRIO-HIGH
                  HALMMapping:
            - reqifID: SOT-INFO
              HALMMapping:
                itemType: Information
              fieldTypes:
              - reqifID: AD-INFO-TAGS
                HALMMapping:
            """);
        // The session uses this folder itself rather than a new copy, because the ReqIF file and
        // the mapping were edited here.
        var created = await service.Client.PostAsync("api/v1/sessions", service.SpawnSessionBody(folder, "validate-empty-sections"));
        string session = (await ServiceFixture.Json(created)).GetProperty("sessionID").GetString();

        var (status, result) = await Validate(session, new { mappingFilePath = mapping });

        Assert.Equal(HttpStatusCode.OK, status);
        // Empty HALMMapping sections and the priority with no selected value still give a clean
        // "{}" result.
        Assert.Equal("{}", result);
    }

    [Fact]
    public async Task NeitherOrBothMappingsAreRejectedAndAMissingFileEndsTheJobWithAnError()
    {
        var (session, mappingFile) = await SessionWithGeneratedMapping("validate-rejected");

        // An empty body names neither mappingFilePath nor previousMappingID, and the second body
        // names both; both answer 400 directly on the POST.
        Assert.Equal(HttpStatusCode.BadRequest, (await service.Client.SendAsync(Post(session, new { }))).StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, (await service.Client.SendAsync(Post(session, new { mappingFilePath = mappingFile, previousMappingID = 1 }))).StatusCode);
        // A missing mapping file is accepted when the job starts; the failure shows only as the
        // job's result, a 500 carrying the error text.
        var (status, result) = await Validate(session, new { mappingFilePath = mappingFile + ".missing" });
        Assert.Equal(HttpStatusCode.InternalServerError, status);
        Assert.Contains("Cannot load the ReqIF mapping data.", result);
        // Nothing was validated in this session, so there is no report.
        Assert.Equal(HttpStatusCode.BadRequest, (await service.Client.SendAsync(ReportRequest(session))).StatusCode);
    }

    async Task<(string Session, string MappingFile)> SessionWithGeneratedMapping(string username)
    {
        var created = await service.Client.PostAsync("api/v1/sessions", service.SpawnSessionBody(service.CopySample(), username));
        string session = (await ServiceFixture.Json(created)).GetProperty("sessionID").GetString();
        // An empty JSON object as the body; the generated file's path comes back in the job's
        // result.
        var request = new HttpRequestMessage(HttpMethod.Post, "api/v1/mappings/generate") { Headers = { { "x-session-id", session } }, Content = new StringContent("{}", Encoding.UTF8, "application/json") };
        string job = (await ServiceFixture.Json(await service.Client.SendAsync(request))).GetProperty("jobID").GetString();
        var (_, result) = await JobResult(session, job);
        // The job's result body is JSON whose mappingFilePath points at the generated YAML file.
        return (session, JsonDocument.Parse(result).RootElement.GetProperty("mappingFilePath").GetString());
    }

    async Task<(HttpStatusCode Status, string Result)> Validate(string session, object body)
    {
        var started = await service.Client.SendAsync(Post(session, body));
        return await JobResult(session, (await ServiceFixture.Json(started)).GetProperty("jobID").GetString());
    }

    async Task<(HttpStatusCode, string)> JobResult(string session, string job)
    {
        // Polls up to 120 times at 250 ms (30 seconds); the result is fetched afterwards even if
        // the job never completed, and its status code then shows the outcome.
        for (int i = 0; i < 120 && !(await ServiceFixture.Json(await service.Client.GetAsync($"api/v1/jobs/{job}/status"))).GetProperty("complete").GetBoolean(); i++)
            await Task.Delay(250);
        // Unlike the status call, fetching the result sends the session header.
        var result = await service.Client.SendAsync(new HttpRequestMessage(HttpMethod.Get, $"api/v1/jobs/{job}") { Headers = { { "x-session-id", session } } });
        return (result.StatusCode, await result.Content.ReadAsStringAsync());
    }

    async Task<string> Report(string session)
    {
        var report = await service.Client.SendAsync(ReportRequest(session));
        Assert.Equal(HttpStatusCode.OK, report.StatusCode);
        return await report.Content.ReadAsStringAsync();
    }

    /// <summary>
    /// The report page lives outside api/v1, and the session header chooses whose last validation
    /// it shows.
    /// </summary>
    static HttpRequestMessage ReportRequest(string session) =>
        new(HttpMethod.Get, "ValidationReport/ValidationReport") { Headers = { { "x-session-id", session } } };

    static HttpRequestMessage Post(string session, object body) => new(HttpMethod.Post, "api/v1/import/generate")
    {
        Headers = { { "x-session-id", session } },
        Content = new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json")
    };
}
