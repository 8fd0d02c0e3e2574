/*
 * A POST to api/v1/Shutdown asks the host to stop through IHostApplicationLifetime. The request
 * returns while the host carries out its orderly shutdown.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Hosting;

namespace ReqIFExchange.Controllers
{
    [Route("api/v1/[controller]")]
    [ApiController]
    public class ShutdownController : ControllerBase
    {
        public ShutdownController( IHostApplicationLifetime applicationLifetime)
        {
            this.applicationLifetime = applicationLifetime;
        }

        // POST api/<controller>
        [HttpPost]
        public void POST()
        {
            // all this does is gracefully shut you down
            applicationLifetime.StopApplication();
        }

        /// <summary>
        /// Host lifetime service supplied by dependency injection.
        /// </summary>
        private readonly IHostApplicationLifetime applicationLifetime;
    }
}
