/*
 * Error result for requests whose session cannot be found: HTTP 401 with INVALIDSESSION. The
 * caller's prefix starts both messages; the client gets the see-logs hint, while the server text
 * and the log entry state that the session is missing.
 */
using PELROBEXDotNetCore;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using ReqIFExchange.Properties;

namespace ReqIFExchange.Controllers.Results
{
    public class CTTSessionNotFoundErrorResult : CTTServiceErrorResult
    {
        public CTTSessionNotFoundErrorResult( string errPrefix, ILogger logger)
            : base(new CTTServiceError
            {
                clientError = $"{errPrefix} {CTTServiceError.SeeLogsMsg}",
                serverError = $"{errPrefix} {ServerMessage}",
                cmdStat = CmdStatus.INVALIDSESSION
            },
                   StatusCodes.Status401Unauthorized)
        {
            // A null logger skips logging, and the response is built either way.
            logger?.LogError($"{errPrefix} {ServerMessage}");
        }

        private static readonly string ServerMessage = $"User session was not found on the {Properties.Resources.ReqIFServiceName}.";
    }
}
