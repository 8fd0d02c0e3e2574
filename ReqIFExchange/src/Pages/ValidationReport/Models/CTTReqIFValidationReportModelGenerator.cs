/*
 * Turns the import data's mapping into view models for the validation report. Each list builder
 * filters the document, requirement or link type mappings by whether they map to a valid target,
 * map at all, or carry mapping-log messages. It then wraps each match in a model and sorts with
 * the shared case-insensitive comparer. Lists that span several kinds keep the kinds in a fixed
 * order and sort only within each kind. The summary and message models read the validation log.
 */
using PELROBEXDotNetCore;

using ReqIFExchange.Pages.Shared.ImportMessagesTable;
using ReqIFExchange.Pages.Shared.ReportSummaryTable;
using ReqIFExchange.Pages.Shared.ReqIFImport;
using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.ReqIF.Mapping;

namespace ReqIFExchange.Pages.ValidationReport.Models;

public class CTTReqIFValidationReportModelGenerator : CTTReqIFImportBaseModelGenerator
{
   public CTTReqIFValidationReportModelGenerator(ITTReqIFImportData importData) : base(importData)
   { }

   public CTTReqIFReportSummaryModel BuildReportSummaryModel()
   {
      // Passes true so the summary includes the per-type rows.
      return new CTTReqIFReportSummaryModel(ImportData, ImportData.ValidationLog, true);
   }

   public CTTReqIFImportMessagesModel BuildMessagesModel()
   {
      return new CTTReqIFImportMessagesModel(ImportData.ValidationLog);
   }

   public IReadOnlyCollection<CTTReqIFValidationReportInvalidMappedTypeModel> BuildInvalidMappedTypesModelList()
   {
      // The result lists documents first, then requirements, then links, and each block is sorted
      // on its own by ReqIF type.
      List<CTTReqIFValidationReportInvalidMappedTypeModel> models = new List<CTTReqIFValidationReportInvalidMappedTypeModel>();

      // Document and requirement types count as invalid whenever their mapping log holds any
      // message, whether or not they are mapped.
      models.AddRange(
         ImportData.Mapping.DocumentTypes
            .Where(
               mapping => mapping.TypeMappingLog.Messages.Count > 0)
            .Select(
               mapping => new CTTReqIFValidationReportInvalidMappedTypeModel(
                  mapping, TableID.RequirementDocuments, ImportData.ExistingDataLookup.FieldLabelLookup))
            .OrderBy(
               model => model.ReqIFType, StandardComparer));

      models.AddRange(
         ImportData.Mapping.RequirementTypes
            .Where(
               mapping => mapping.TypeMappingLog.Messages.Count > 0)
            .Select(
               mapping => new CTTReqIFValidationReportInvalidMappedTypeModel(
                  mapping, TableID.Requirements, ImportData.ExistingDataLookup.FieldLabelLookup))
            .OrderBy(
               model => model.ReqIFType, StandardComparer));

      // A link type is listed only when it has messages and is not mapped to a valid target; a
      // link with messages but a valid mapping appears in BuildLinkMappingsModelList instead.
      models.AddRange(
         ImportData.Mapping.LinkTypes
            .Where(
               mapping => !mapping.IsMappedToValidPELROBEX() && (mapping.TypeMappingLog.Messages.Count > 0))
            .Select(
               mapping => new CTTReqIFValidationReportInvalidMappedTypeModel(mapping))
            .OrderBy(
               model => model.ReqIFType, StandardComparer));

      return models;
   }

   public IReadOnlyCollection<CTTReqIFValidationReportMappedTypeModel> BuildDocumentMappingsModelList()
   {
      return BuildCoreItemMappedTypeModelList(ImportData.Mapping.DocumentTypes);
   }

   /// <summary>
   /// Returns a single model for the document type field rather than a list.
   /// </summary>
   public CTTReqIFValidationReportMappedFieldModel BuildDocumentTypeMappingModel()
   {
      return new CTTReqIFValidationReportMappedFieldModel(ImportData.Mapping.DocumentTypeField, StandardComparer);
   }

   public IReadOnlyCollection<CTTReqIFValidationReportMappedTypeModel> BuildRequirementMappingsModelList()
   {
      return BuildCoreItemMappedTypeModelList(ImportData.Mapping.RequirementTypes);
   }

   public IReadOnlyCollection<CTTReqIFValidationReportMappedLinkModel> BuildLinkMappingsModelList()
   {
      return new List<CTTReqIFValidationReportMappedLinkModel>(
         ImportData.Mapping.LinkTypes
            .Where(
               mapping => mapping.IsMappedToValidPELROBEX())
            .Select(
               mapping => new CTTReqIFValidationReportMappedLinkModel(mapping))
            .OrderBy(
               model => model.ReqIFType, StandardComparer));
   }

   public IReadOnlyCollection<CTTReqIFValidationReportUnmappedTypeModel> BuildUnmappedTypesModelList()
   {
      List<CTTReqIFValidationReportUnmappedTypeModel> models = new List<CTTReqIFValidationReportUnmappedTypeModel>();

      // Only requirement and link types appear here, and unmapped document types are not listed. A
      // requirement type that is unmapped but has messages is reported by
      // BuildInvalidMappedTypesModelList instead.
      models.AddRange(
         ImportData.Mapping.RequirementTypes
            .Where(
               mapping => !mapping.IsMappedToPELROBEX() && (mapping.TypeMappingLog.Messages.Count == 0))
            .Select(
               mapping => new CTTReqIFValidationReportUnmappedTypeModel(
                  mapping, TableID.Requirements, ImportData.ExistingDataLookup.FieldLabelLookup))
            .OrderBy(
               model => model.ReqIFType, StandardComparer));

      models.AddRange(
         ImportData.Mapping.LinkTypes
            .Where(
               mapping => !mapping.IsMappedToPELROBEX() && (mapping.TypeMappingLog.Messages.Count == 0))
            .Select(
               mapping => new CTTReqIFValidationReportUnmappedTypeModel(mapping))
            .OrderBy(
               model => model.ReqIFType, StandardComparer));

      return models;
   }

   private IReadOnlyCollection<CTTReqIFValidationReportMappedTypeModel> BuildCoreItemMappedTypeModelList(
      IReadOnlyList<CTTReqIFTypeMapping<CTTTypeIdentifier>> mappings)
   {
      // Sorts by the model's Header rather than by ReqIFType, unlike the other lists.
      return new List<CTTReqIFValidationReportMappedTypeModel>(
         mappings
            .Where(
               mapping => mapping.IsMappedToValidPELROBEX())
            .Select(
               mapping => new CTTReqIFValidationReportMappedTypeModel(mapping, StandardComparer))
            .OrderBy(
               model => model.Header, StandardComparer));
   }
}
