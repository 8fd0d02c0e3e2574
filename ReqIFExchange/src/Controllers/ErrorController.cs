using PELROBEXDotNetCore;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using ReqIFExchange.Controllers.Results;
using ReqIFExchange.Properties;
using System;

namespace ReqIFExchange.Controllers
{
    /// <summary>
    /// API Controller for the ReqIF Exchange service exception handler interface for any fatal / not expected errors
    /// </summary>
    [ApiController]
    public class ErrorController : ControllerBase
    {
        // ------------------------------------------------------------
        #region Private Fields

        private readonly ILogger logger;

        #endregion Private Fields

        // ------------------------------------------------------------
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loggerFactory">Needed to create a new logger in the derived class to prevent the heavy-weight logging activity of the /error endpoint!</param>
        public ErrorController(ILoggerFactory loggerFactory)
            => logger = loggerFactory.CreateLogger<ErrorController>();

        #endregion Constructor

        // ------------------------------------------------------------
        #region Public Methods

        /// <summary>
        /// The catch all error endpoint
        /// This method reads out the exception that triggerd the error and sends a generic error response to the client
        /// </summary>
        /// <returns>The <see cref="ActionResult">ReqIF Service error result</see></returns>
        [Route("/error")]
        public ActionResult Error()
        {
            // Get the details of the exception that occurred
            IExceptionHandlerPathFeature exceptionHandlerPathFeature = HttpContext.Features.Get<IExceptionHandlerPathFeature>();
            // The feature is present only when the exception handler middleware re-executed into
            // this endpoint. On a direct request to /error it is null, so path and exception are
            // both null and the log and message show empty values.
            string path = exceptionHandlerPathFeature?.Path;
            Exception exception = exceptionHandlerPathFeature?.Error;

            // Log the critical exception
            logger.LogCritical(exception, "An unexpected error when processing a request at '{path}'", path);

            // Send a response to the client
            string clientError = "An unknown error occurred when processing the request.. " + CTTServiceError.SeeLogsMsg;
            // The exception message is passed to the client unchanged, while the full exception
            // with stack trace only goes to the critical log entry above.
            string msg = $"An unexpected error occurred with the {Properties.Resources.ReqIFServiceName} when processing a request at '{path}'. {exception?.Message}";
            // Always reports 500 with the internal server error status, whatever the original
            // exception was, so expected failures must be handled before they reach this endpoint.
            return new CTTServiceErrorResult(clientError, msg, StatusCodes.Status500InternalServerError, CmdStatus.HttpsStatusCodeInternalServerError);
        }

        #endregion Public Methods
    }
}
