/*
 * A 200 OK JSON response whose body has a single sessionID property, sent once a new session has
 * loaded its ReqIF documents.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace ReqIFExchange.Controllers.Results
{
    public class CTTSpawnSessionResultObj
    {
        public string sessionID { get; set; }
    }

    public class CTTSpawnSessionResult : JsonResult
    {
        public CTTSpawnSessionResult(string sessionID) : base(new CTTSpawnSessionResultObj { sessionID = sessionID })
        {
            StatusCode = StatusCodes.Status200OK;
        }
    }
}
