/*
 * Backs the validation report page: on a GET it finds the caller's session from the request
 * headers and, when that session holds import data, hands that data to a report model generator
 * whose build methods fill the page's properties. Label and description strings are built from
 * templates whose percent-delimited tokens are replaced through the session's field label lookup.
 * The Have flags are derived from those properties for the view to decide which sections to show.
 * Without a session or import data the request ends as a bad request and an error is logged.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Logging;
using ReqIFExchange.Pages.Shared.ReportSummaryTable;
using ReqIFExchange.Pages.Shared.ImportMessagesTable;
using ReqIFExchange.Session;
using ReqIFExchange.Pages.ValidationReport.Models;

namespace ReqIFExchange.Pages.ValidationReport;

public class ValidationReportModel : PageModel
{
    private readonly ITTSessionManager sessionManager;
    private readonly ILogger<ValidationReportModel> logger;

    /// <summary>
    /// Created anew in each successful OnGet from the session's import data; every Build call below
    /// reads from it, so it must be assigned before them.
    /// </summary>
    private CTTReqIFValidationReportModelGenerator modelGenerator;

    /// <summary>
    /// Initialized empty and never reassigned; OnGet adds one entry to it, so its count is 1 after
    /// a successful request.
    /// </summary>
    public List<CTTReqIFValidationReportMappedFieldModel> DocumentTypeMapping { get; } = new();

    public ValidationReportModel(ITTSessionManager sessionManager, ILogger<ValidationReportModel> logger)
    {
        this.sessionManager = sessionManager;
        this.logger = logger;
    }

    public string ReportTimestamp { get; private set; }

    public CTTReqIFReportSummaryModel ReportSummary { get; private set; }

    public IReadOnlyCollection<CTTReqIFValidationReportInvalidMappedTypeModel> InvalidTypeMappings { get; private set; }

    /// <summary>
    /// Reads a collection assigned only in the successful branch of OnGet, so this and the other
    /// Have flags are meaningful only after OnGet returned Page(); on the bad-request path those
    /// collections stay null.
    /// </summary>
    public bool HaveInvalidTypeMappings { get => InvalidTypeMappings.Count > 0; }

    public string DocumentMappingsLabel { get; private set; }
    public string DocumentMappingsDescription { get; private set; }
    public string DocumentTypeMappingLabel { get; private set; }

    public IReadOnlyCollection<CTTReqIFValidationReportMappedTypeModel> DocumentMappings { get; private set; }
    /// <summary>
    /// True when either the document type entry list or the document mappings list has items; since
    /// OnGet always adds one entry, this is true after every successful request.
    /// </summary>
    public bool HaveDocumentMappings { get => DocumentTypeMapping.Count > 0 || (DocumentMappings.Count > 0); }

    public string RequirementMappingsLabel { get; private set; }

    public IReadOnlyCollection<CTTReqIFValidationReportMappedTypeModel> RequirementMappings { get; private set; }
    public bool HaveRequirementMappings { get => RequirementMappings.Count > 0; }

    public IReadOnlyCollection<CTTReqIFValidationReportMappedLinkModel> LinkMappings { get; private set; }
    public bool HaveLinkMappings { get => LinkMappings.Count > 0; }

    public IReadOnlyCollection<CTTReqIFValidationReportUnmappedTypeModel> UnmappedTypes { get; private set; }
    public bool HaveUnmappedTypes { get => UnmappedTypes.Count > 0; }

    /// <summary>
    /// Lets the view test all five mapping sections at once; it is true if any one of them has
    /// data.
    /// </summary>
    public bool HaveAnyMappingData { get => HaveInvalidTypeMappings || HaveDocumentMappings || HaveRequirementMappings || HaveLinkMappings || HaveUnmappedTypes; }

    public CTTReqIFImportMessagesModel Messages { get; private set; }
    public bool HaveMessages { get => Messages.HaveData; }

    public IActionResult OnGet()
    {
        IActionResult rc = null;

        // The session ID is derived from the request headers, and the result of GetSession may be
        // null, which the null-conditional check below handles.
        var session = sessionManager.GetSession(CTTSessionUtils.GetSessionID(Request.Headers));

        // A missing session and a session without import data both take the bad-request branch.
        if (session?.SessionCache.ImportData != null)
        {
            modelGenerator = new(session.SessionCache.ImportData);

            ReportTimestamp = modelGenerator.BuildReportTimestamp();
            ReportSummary = modelGenerator.BuildReportSummaryModel();
            InvalidTypeMappings = modelGenerator.BuildInvalidMappedTypesModelList();

            DocumentMappingsLabel = session.SessionCache.ImportData.ExistingDataLookup.FieldLabelLookup.ReplaceFieldLabelsInString("%DCUS_L% Mappings");
            DocumentMappingsDescription = session.SessionCache.ImportData.ExistingDataLookup.FieldLabelLookup.ReplaceFieldLabelsInString(
                "The following types of %DCLP_L% in the ReqIF file are mapped to " + PELROBEXDotNetCore.Resources.PELROBEXProductName + " %RDLP_L%.");
            DocumentMappings = modelGenerator.BuildDocumentMappingsModelList();

            DocumentTypeMappingLabel = session.SessionCache.ImportData.ExistingDataLookup.FieldLabelLookup.ReplaceFieldLabelsInString("%DCUS_L% type mapping");
            DocumentTypeMapping.Add(modelGenerator.BuildDocumentTypeMappingModel());

            RequirementMappingsLabel = session.SessionCache.ImportData.ExistingDataLookup.FieldLabelLookup.ReplaceFieldLabelsInString("%RQUS_L% Mappings");
            RequirementMappings = modelGenerator.BuildRequirementMappingsModelList();

            LinkMappings = modelGenerator.BuildLinkMappingsModelList();
            UnmappedTypes = modelGenerator.BuildUnmappedTypesModelList();

            Messages = modelGenerator.BuildMessagesModel();

            rc = Page();
        }
        else
        {
            rc = BadRequest();
            // When the session itself is null the username falls back to "unknown" so the log
            // message can still be written.
            var username = session?.ClientContext.Username ?? "unknown";
            logger.LogError("'" + username + "' user requested a validation report, but no validation information is available.");
        }

        return rc;
    }
}
