/*
 * Holds the state shared across one import. This includes a validation log, an import log, the
 * store of meta objects that generation fills, the mapping, the existing server data lookup, the
 * directory and the client localization. It also keeps counts of spec objects, specifications and
 * relations read from the raw data at construction.
 */
using ReqIFExchange.MetaObjects;
using ReqIFExchange.ReqIF.Mapping;
using ReqIFExchange.RPC;
using ReqIFExchange.ReqIF.Types;
using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.Session;

namespace ReqIFExchange.ReqIF.Import
{
   public class CTTReqIFImportData : ITTReqIFImportData
   {
      public CTTReqIFImportLog ValidationLog { get; private set; } = new CTTReqIFImportLog();
      /// <summary>
      /// Kept apart from ValidationLog so that mapping validation messages and import messages can
      /// be shown separately.
      /// </summary>
      public CTTReqIFImportLog ImportLog { get; private set; } = new CTTReqIFImportLog();
      public CTTImportMetaObjects MetaObjects { get; } = new CTTImportMetaObjects();

      public CTTReqIFImportData(CTTServerDataLookup existingDataLookup, string reqIFDirectory,
                                CTTReqIFMapping mapping, ITTReqIFDataSource rawImportData,
                                CTTClientLocalization clientLocalization)
      {
         this.ExistingDataLookup = existingDataLookup;
         this.ReqIFDirectory = reqIFDirectory;
         this.Mapping = mapping;

         // The counts are read once here and do not follow later changes to rawImportData.
         RequirementFileCount = rawImportData.SpecObjects.Count;
         DocumentFileCount = rawImportData.Specifications.Count;
         LinkFileCount = rawImportData.SpecRelations.Count;

         ClientLocalization = clientLocalization;
      }

      public string ReqIFFileName { get; set; }
      public string ReqIFMappingName { get; set; }

      public string ReqIFDirectory { get; private set; }

      public CTTServerDataLookup ExistingDataLookup { get; private set; }

      public CTTReqIFMapping Mapping { get; private set; }

      public CTTClientLocalization ClientLocalization { get; }

      public int RequirementFileCount { get; private set; }

      public int DocumentFileCount { get; private set; }

      public int LinkFileCount { get; private set; }
   }

}
