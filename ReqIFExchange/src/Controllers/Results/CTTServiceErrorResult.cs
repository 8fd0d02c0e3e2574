/*
 * JSON action result whose body is a CTTServiceErrorList. The message and single-error
 * constructors wrap their input in a one-element list and chain to the collection constructor,
 * which serializes that list and sets the HTTP status.
 */
using PELROBEXDotNetCore;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using ReqIFExchange.Properties;
using System.Collections.Generic;

namespace ReqIFExchange.Controllers.Results
{
    public class CTTServiceErrorResult : JsonResult
    {
        public CTTServiceErrorResult(string clientError, string serverError, int? httpStatus = null, CmdStatus? cmdStatus = null)
            :this(new CTTServiceError( clientError, serverError, cmdStatus), httpStatus)
        {
            ;
        }

        public CTTServiceErrorResult(CTTServiceError error, int? httpStatus = null)
            : this(new List<CTTServiceError> { error }, httpStatus)
        {
            ;
        }

        public CTTServiceErrorResult(ICollection<CTTServiceError> errors, int? httpStatus = null)
            :base( new CTTServiceErrorList(errors))
        {
            // Without an explicit status the response is 500 Internal Server Error, whatever
            // CmdStatus the errors carry.
            this.StatusCode = httpStatus ?? StatusCodes.Status500InternalServerError;
        }

        /// <summary>
        /// Gives the same see-logs text as CTTServiceError, so callers that only reference this
        /// result type can append it.
        /// </summary>
        public static string SeeLogsMsg
        {
            get => CTTServiceError.SeeLogsMsg;
        }
    }
}
