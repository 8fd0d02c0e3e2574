/*
 * A job's outcome, turned into an MVC action result for the client.
 */
using Microsoft.AspNetCore.Mvc;

namespace ReqIFExchange.Jobs.Results
{
    public interface ITTJobResult
    {
        IActionResult CreateResponse();
    }
}
