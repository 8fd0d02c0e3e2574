/*
 * Razor page that answers a POST with the mapping target model for the caller's session. It finds
 * the session from the request headers and makes sure the session's server data lookup is
 * populated. It then copies the lookups it needs into fields and hands them, with the session's
 * field and command security, to CTTReqIFMappingTargetModelBuilder. The project name and field
 * labels are exposed for the page, and without a session it returns a session-not-found error
 * result.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Logging;
using ReqIFExchange.Controllers.Results;
using ReqIFExchange.RPC;
using ReqIFExchange.Session;

namespace ReqIFExchange.Pages.MappingTargetIdentification
{
    /// <summary>
    /// The higher Order lets this attribute take precedence over an antiforgery filter applied at a
    /// broader level, so the body-bound POST below is accepted without an antiforgery token.
    /// </summary>
    [IgnoreAntiforgeryToken(Order = 1001)]
    public class MappingTargetInformationModel : PageModel
    {
        private readonly ITTReqIFServiceConfiguration configuration;
        private readonly ILogger<MappingTargetInformationModel> logger;
        private readonly ITTSessionManager sessionManager;

        /// <summary>
        /// Assigned by FetchPELROBEXData, and null until OnPost has called it.
        /// </summary>
        private PELROBEXDotNetCore.Fields.ITTFieldDefinitionLookup fieldDefinitions;
        private PELROBEXDotNetCore.Fields.Menus.ITTMenuLookup menus;
        private PELROBEXDotNetCore.RM.ITTRequirementTypeLookup requirementTypes;
        private PELROBEXDotNetCore.Links.ITTLinkDefinitionLookup linkDefinitions;

        public MappingTargetInformationModel(ITTReqIFServiceConfiguration configuration, ITTSessionManager sessionManager, ILogger<MappingTargetInformationModel> logger)
        {
            this.configuration = configuration;
            this.sessionManager = sessionManager;
            this.logger = logger;
        }

        public CTTReqIFMappingTargetModel MappingTargetModel { get; private set; }

        /// <summary>
        /// Stays "&lt;unknown&gt;" when no session is found.
        /// </summary>
        public string ProjectName { get; private set; } = "<unknown>";

        public PELROBEXDotNetCore.Fields.ITTFieldLabelLookup FieldLabels { get; private set; }

        public IActionResult OnPost([FromBody] CTTMappingTargetInformationParams userParams)
        {
            IActionResult result = null;

            CTTReqIFSession reqIFSession = this.sessionManager.GetSession(CTTSessionUtils.GetSessionID(this.Request.Headers));
            if (reqIFSession != null)
            {
                this.ProjectName = reqIFSession.ClientContext.PELROBEXAuthToken.GetProjectName();

                // Must run before the builder is created, since it assigns the lookup fields and
                // FieldLabels that are passed to the builder.
                this.FetchPELROBEXData(reqIFSession);

                var targetModelBuilder = new CTTReqIFMappingTargetModelBuilder(this.requirementTypes,
                                                                               this.fieldDefinitions,
                                                                               this.menus,
                                                                               this.linkDefinitions,
                                                                               this.FieldLabels,
                                                                               reqIFSession.ClientContext.SessionSecurity.FieldSecurity,
                                                                               reqIFSession.ClientContext.SessionSecurity.CommandSecurity);
                this.MappingTargetModel = targetModelBuilder.BuildTargetModel();

                result = this.Page();
            }
            else
            {
                result = new CTTSessionNotFoundErrorResult("Cannot create view field code page.", this.logger);
            }

            return result;
        }

        private void FetchPELROBEXData(CTTReqIFSession reqIFSession)
        {
            // Requests are sent with the session's auth token, converted to a string by an
            // explicit cast.
            var comms = new CTTReqIFComms(this.configuration.PELROBEXServerInfo) { AuthToken = (string)reqIFSession.ClientContext.PELROBEXAuthToken };

            CTTServerDataLookup serverDataLookup = reqIFSession.SessionCache.ServerDataLookup;
            // All lookups are requested here because the builder reads field definitions, menus,
            // requirement types, link definitions and labels.
            serverDataLookup.EnsureAllLookupsPopulated(comms);

            this.FieldLabels = serverDataLookup.FieldLabelLookup;
            this.fieldDefinitions = serverDataLookup.FieldLookup;
            this.menus = serverDataLookup.MenuLookup;
            this.requirementTypes = serverDataLookup.RequirementTypeLookup;
            this.linkDefinitions = serverDataLookup.LinkDefinitionLookup;
        }
    }
}
