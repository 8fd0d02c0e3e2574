/*
 * Shows the outcome of a background import task: OnGetAsync validates the request with the
 * session's page manager and finds the task by its id. It rethrows any error the task stored, then
 * uses the task's result as the import result processor. It applies that processor's conversion
 * configuration to the app settings and loads the current project's ReqIF reference container for
 * the view.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using ReqIFExchange.ReqIF;
using ReqIFExchange.Attributes;
using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.ReqIF.ReportModels;
using ReqIFExchange.Pages.ImportResultReport;
using static ReqIFExchange.ReqIF.Import.CTTReqIFImportResultProcessor;
using static ReqIFExchange.ReqIF.CTTReqIFGenericProcessor;
using Microsoft.Extensions.DependencyInjection.Extensions;
using ReqIFExchange.Pages;

namespace ReqIFExchange.Pages.ImportResultReport
{
   public class ImportResultReportModel : CTTReqIFPageModel
   {
      public CTTTask ImportTask { get; private set; }

      public ImportResultReportModel() : base() { }

      public async Task<IActionResult> OnGetAsync(string TaskId) {
         PageManager = Session.GetRiPageManager();
         PageManager.Validate(Request);

         if (TaskId == null) throw new CTTPageModelError("TaskId parameter required.");

         ImportTask = BackgroundTaskSvc.GetTask(TaskId);
         if (ImportTask == null) throw new Exception($"No task found with TaskId = `{TaskId}`.");
         if (ImportTask.Error != null) {
            // A failed import surfaces as the page's error rather than as a partial report.
            throw ImportTask.Error;
         }

         // The `as` cast yields null when Result has another type, and reading
         // ConvertConfiguration on the next line then throws.
         ImportResultProcessor = ImportTask.Result as CTTReqIFImportResultProcessor;

         AppSettings.UpdateValuesFromAppSettings(ImportResultProcessor.ConvertConfiguration);

         ReqIFReferenceContainer = CurrentProject.GetReqIFReferenceContainer();
         ReqIF = ReqIFReferenceContainer.ReqIF;

         return await Task.FromResult(Page());
      }
   }
}
