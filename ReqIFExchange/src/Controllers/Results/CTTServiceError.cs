/*
 * A single error entry for clients, pairing a client-facing message with a server-side detail and
 * a command status. SeeLogsMsg builds its text from resource strings each time it is read.
 */
using PELROBEXDotNetCore;

namespace ReqIFExchange.Controllers.Results
{
    public class CTTServiceError
    {
        public static string SeeLogsMsg
        {
            get => $"Ask your administrator to check the {Resources.PELROBEXProductName} Server and {Properties.Resources.ReqIFServiceName} logs for information.";
        }

        public CTTServiceError()
        {
        }

        public CTTServiceError(string clientError = null, string serverError = null, CmdStatus? cmdStat = null)
        {
            this.clientError = clientError;
            this.serverError = serverError;
            // A null cmdStat falls back to SERVERERROR, the same value the property initializer
            // gives, so both constructors default to SERVERERROR.
            this.cmdStat = cmdStat ?? CmdStatus.SERVERERROR;
        }

        public string serverError { get; set; }
        public string clientError { get; set; }
        public CmdStatus cmdStat { get; set; } = CmdStatus.SERVERERROR;
    }
}
