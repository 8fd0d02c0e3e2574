/*
 * Validates the request through the already-set page manager, then exposes the current project's
 * ReqIF target datasource for the mapping target information view.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Caching.Memory;
using ReqIFExchange.ReqIF.ReportModels;
using ReqIFExchange.Attributes;
using PELROBEXDotNetCore.Legacy;

namespace ReqIFExchange.Pages.MappingTargetIdentification {
   public class MappingTargetInformationModel : CTTReqIFPageModel {
      public CTTReqIFTargetDatasource MappingTargetModel { get; private set; }

       public MappingTargetInformationModel() : base() {}

      public void OnGet() {
         PageManager.Validate(Request);

         MappingTargetModel = CurrentProject.GetReqIFTargetDatasource();
      }
   }
}
