/*
 * Turns mapping log severities into the report's import statuses, combines two statuses by
 * severity, and gives each status its display text. The model classes call these helpers to work
 * out the status of each row.
 */
using ReqIFExchange.ReqIF;
using ReqIFExchange.ReqIF.Mapping;

namespace ReqIFExchange.Pages.ValidationReport.Utils;

public class CTTReqIFValidationReportImportStatusUtil
{
    public static CTTReqIFValidationReportImportStatus GetImportStatusFromMessageSeverity(CTTReqIFLogMessage.CTTLogLevel severity)
    {
        // Any log level not handled below falls through to FatalError.
        CTTReqIFValidationReportImportStatus reportStatus = CTTReqIFValidationReportImportStatus.FatalError;

        switch (severity)
        {
            case CTTReqIFLogMessage.CTTLogLevel.FatalError:
                {
                    reportStatus = CTTReqIFValidationReportImportStatus.FatalError;
                    break;
                }

            case CTTReqIFLogMessage.CTTLogLevel.Error:
                {
                    reportStatus = CTTReqIFValidationReportImportStatus.Error;
                    break;
                }

            case CTTReqIFLogMessage.CTTLogLevel.Warning:
                {
                    reportStatus = CTTReqIFValidationReportImportStatus.Warning;
                    break;
                }

            case CTTReqIFLogMessage.CTTLogLevel.Information:
                {
                    // A log holding only information messages means the item is ready to import.
                    reportStatus = CTTReqIFValidationReportImportStatus.Ready;
                    break;
                }
        }

        return reportStatus;
    }

    public static CTTReqIFValidationReportImportStatus GetImportStatusForFieldMapping(CTTReqIFFieldMapping fieldMapping)
    {
        // Starts from the log's worst severity, so, for example, a Warning log gives Warning
        // whether or not the field is mapped.
        CTTReqIFValidationReportImportStatus reportStatus = GetImportStatusFromMessageSeverity(fieldMapping.FieldMappingLog.GetHighestSeverity());

        // Only a clean Ready is replaced, so a field not mapped to a field definition keeps any
        // Warning or Error status.
        if (reportStatus == CTTReqIFValidationReportImportStatus.Ready && !fieldMapping.IsMappedToFieldDefinition())
        {
            reportStatus = CTTReqIFValidationReportImportStatus.NotMapped;
        }

        return reportStatus;
    }

    public static CTTReqIFValidationReportImportStatus HigherSeverityStatus(CTTReqIFValidationReportImportStatus v1, CTTReqIFValidationReportImportStatus v2)
    {
        // Compares the enum's underlying values, so the ranking depends on the declared order of
        // CTTReqIFValidationReportImportStatus. On equal values v2 is returned, which is the same
        // status.
        return v1 > v2 ? v1 : v2;
    }

    public static string GetImportStatusText(CTTReqIFValidationReportImportStatus status)
    {
        // Stays empty for a status with no case below.
        string importStatusText = "";

        switch (status)
        {
            case CTTReqIFValidationReportImportStatus.FatalError:
                importStatusText = "Fatal error";
                break;

            case CTTReqIFValidationReportImportStatus.Error:
                importStatusText = "Error";
                break;

            case CTTReqIFValidationReportImportStatus.Warning:
                importStatusText = "Warning";
                break;

            case CTTReqIFValidationReportImportStatus.Ready:
                importStatusText = "Ready";
                break;

            case CTTReqIFValidationReportImportStatus.NotMapped:
                importStatusText = "<not mapped>";
                break;
        }

        return importStatusText;
    }
}
