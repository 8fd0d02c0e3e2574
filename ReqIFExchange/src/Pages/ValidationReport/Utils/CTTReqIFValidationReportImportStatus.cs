/*
 * Import readiness levels for validation reports, running from NotMapped (0) to FatalError (4).
 */
namespace ReqIFExchange.Pages.ValidationReport.Utils
{
    public enum CTTReqIFValidationReportImportStatus
    {
        NotMapped,
        Ready,
        Warning,
        Error,
        FatalError
    }
}
