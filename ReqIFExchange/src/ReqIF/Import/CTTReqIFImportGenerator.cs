/*
 * Turns a parsed ReqIF data source into meta objects in two phases. Validation first runs the
 * mapping validator over the document type field and over every spec object, specification and
 * relation type with its attributes, writing to the import data's validation log. Generation then
 * walks every spec object, specification and relation. For each one whose type has a mapping that
 * targets a valid server type, it asks the translator to build a meta requirement, document (with
 * its nodes) or link and stores it in the import data. Progress is raised around each of six
 * sub-steps, and cancellation is checked once per type or object.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using PELROBEXDotNetCore;
using BelveNor.Responses;
using BelveNor.Utility;
using ReqIFExchange.MetaObjects;
using ReqIFExchange.ReqIF.Import.Validation;
using ReqIFExchange.ReqIF.Mapping;
using ReqIFExchange.ReqIF.MetaObjects;
using ReqIFExchange.ReqIF.Types;

namespace ReqIFExchange.ReqIF.Import
{
   public class CTTReqIFImportGenerator : ITTProgressEmitter
   {
      // Must be updated if any major stages are added or removed
      private const uint TotalItems = 6;

      //
      // ITTProgressEmitter
      //
      public event ProgressEventHandler ProgressChanged;

      private readonly ITTReqIFMappingValidator validator;
      private readonly ITTReqIFToPELROBEXDataTranslator dataGenerator;
      private readonly CTTReqIFImportData importData;

      /// <summary>
      /// Number of finished sub-steps, used as the progress value; for example, it is 1 of 6 once
      /// the requirement types are validated.
      /// </summary>
      private uint itemsProcessed = 0;

      public CTTReqIFImportGenerator(ITTReqIFMappingValidator validator, ITTReqIFToPELROBEXDataTranslator dataGenerator, CTTReqIFImportData importData)
      {
         this.validator = validator;
         this.dataGenerator = dataGenerator;
         this.importData = importData;
      }

      public void GenerateImportData(ITTReqIFDataSource dataSource, CancellationToken cancellationToken)
      {
         if (dataSource == null)
         {
            throw new ArgumentNullException(nameof(dataSource));
         }

         // Must be assigned before validation, so that validator messages land in the validation
         // log.
         validator.ImportLog = importData.ValidationLog;
         ValidateMappingForDataSource(dataSource, importData.Mapping, cancellationToken);
         GeneratePELROBEXData(dataSource, importData.Mapping, cancellationToken);
      }

      private void ValidateMappingForDataSource(ITTReqIFDataSource dataSource, CTTReqIFMapping mapping, CancellationToken cancellationToken)
      {
         EmitStatus("Validating ReqIF mappings");

         // validate the single doc tree attribute (handled differently)
         validator.ProcessAttribute(mapping.DocumentTypeField.ReqIFAttribute, mapping.DocumentTypeField);

         // validate all the requirement types
         foreach (CTTReqIFSpecObjectType reqIFType in dataSource.SpecObjectTypes)
         {
            cancellationToken.ThrowIfCancellationRequested();
            // GetMapping can return null for an unmapped type. That null is still passed to
            // ProcessType, and the null-conditional below gives the attribute check a null lookup.
            var typeMapping = mapping.GetMapping(reqIFType);
            validator.ProcessType(reqIFType, typeMapping);
            ValidateAttributesForSpecType(reqIFType, typeMapping?.FieldMappingLookup);
         }
         ++itemsProcessed;
         EmitStatus("Validating ReqIF mappings");

         // validate all the document types
         foreach (CTTReqIFSpecificationType docType in dataSource.SpecificationTypes)
         {
            cancellationToken.ThrowIfCancellationRequested();
            var typeMapping = mapping.GetMapping(docType);
            validator.ProcessType(docType, typeMapping);
            ValidateAttributesForSpecType(docType, typeMapping?.FieldMappingLookup);
         }
         ++itemsProcessed;

         EmitStatus("Validating ReqIF mappings");

         // validate all the link types
         foreach (CTTReqIFSpecRelationType relationType in dataSource.SpecRelationTypes)
         {
            cancellationToken.ThrowIfCancellationRequested();
            var typeMapping = mapping.GetMapping(relationType);
            validator.ProcessType(relationType, typeMapping);
            ValidateAttributesForSpecType(relationType, typeMapping?.FieldMappingLookup);
         }
         ++itemsProcessed;

         EmitStatus("Validating ReqIF mappings");
      }

      /// <summary>
      /// With a null lookup, every attribute is passed to the validator with a null mapping.
      /// </summary>
      private void ValidateAttributesForSpecType(CTTReqIFSpecType specType, ITTReqIFFieldMappingLookup fieldLookup)
      {
         foreach (CTTReqIFAttributeDefinition attribute in specType.Attributes)
         {
            CTTReqIFFieldMapping mapping = fieldLookup?.GetMappingForReqIFAttribute(attribute);
            validator.ProcessAttribute(attribute, mapping);
         }
      }

      private void GeneratePELROBEXData(ITTReqIFDataSource dataSource, CTTReqIFMapping mapping, CancellationToken cancellationToken)
      {
         var statusMessage = "Generating " + Resources.PELROBEXProductName + " data";
         EmitStatus(statusMessage);
         GenerateRequirements(dataSource.SpecObjects, mapping, cancellationToken);
         ++itemsProcessed;

         EmitStatus(statusMessage);
         GenerateDocuments(dataSource.Specifications, mapping, cancellationToken);
         ++itemsProcessed;

         EmitStatus(statusMessage);
         GenerateLinks(dataSource.SpecRelations, mapping, cancellationToken);
         ++itemsProcessed;

         EmitStatus(statusMessage);
      }

      private void GenerateRequirements(IReadOnlyCollection<CTTReqIFSpecObject> specObjects, CTTReqIFMapping mapping, CancellationToken cancellationToken)
      {
         foreach (var reqIFRequirement in specObjects)
         {
            cancellationToken.ThrowIfCancellationRequested();

            // Objects whose type has no mapping are skipped here without a log entry.
            CTTReqIFRequirementTypeMapping reqIFMappingForReqType = mapping.GetMapping(reqIFRequirement.SpecObjectType);
            if (reqIFMappingForReqType != null)
            {
               // Recorded before the validity check, so instances of types mapped to no valid
               // target are still counted on the mapping but produce no meta object.
               reqIFMappingForReqType.RecordObjectInstance(reqIFRequirement);

               if (reqIFMappingForReqType.IsMappedToValidPELROBEX())
               {
                  var metaReq = dataGenerator.CreateRequirement(reqIFRequirement, reqIFMappingForReqType);
                  importData.MetaObjects.AddRequirement(metaReq);
               }
            }
         }
      }

      private void GenerateDocuments(IReadOnlyCollection<CTTReqIFSpecification> specifications, CTTReqIFMapping mapping, CancellationToken cancellationToken)
      {
         foreach (var reqIFDocument in specifications)
         {
            cancellationToken.ThrowIfCancellationRequested();

            CTTReqIFDocumentTypeMapping reqIFMappingForDocType = mapping.GetMapping(reqIFDocument.SpecificationType);
            if (reqIFMappingForDocType != null)
            {
               reqIFMappingForDocType.RecordObjectInstance(reqIFDocument);

               if (reqIFMappingForDocType.IsMappedToValidPELROBEX())
               {
                  var metaDoc = dataGenerator.CreateDocument(reqIFDocument, reqIFMappingForDocType);
                  importData.MetaObjects.AddRequirementDocument(metaDoc);

                  // Nodes are only built for documents that became meta documents.
                  GenerateDocumentNodes(reqIFDocument, metaDoc);
               }
            }
         }
      }

      private void GenerateDocumentNodes(CTTReqIFSpecification specification, ITTMetaDocument document)
      {
         // One node per top-level hierarchy entry, so the list is sized to that count.
         var documentNodes = new List<ITTMetaDocumentNode>(specification.SpecHierarchy.Count);
         foreach (CTTReqIFSpecHierarchy hierarchy in specification.SpecHierarchy)
         {
            documentNodes.Add(new CTTReqIFMetaDocumentNode(document, hierarchy, importData));
         }

         importData.MetaObjects.AddDocumentNodes(document, documentNodes);
      }

      private void GenerateLinks(IReadOnlyCollection<CTTReqIFSpecRelation> relations, CTTReqIFMapping mapping, CancellationToken cancellationToken)
      {
         foreach (var relation in relations)
         {
            cancellationToken.ThrowIfCancellationRequested();

            var reqIFMappingForLinkType = mapping.GetMapping(relation.GetRelationType());
            if (reqIFMappingForLinkType != null)
            {
               reqIFMappingForLinkType.RecordObjectInstance(relation);

               if (reqIFMappingForLinkType.IsMappedToValidPELROBEX())
               {
                  var metaLink = dataGenerator.CreateLink(relation, reqIFMappingForLinkType);
                  // Links lacking a parent or child are dropped here without a log entry; only
                  // kept links get their meta fields initialized.
                  if (metaLink.HasParentAndChild())
                  {
                     metaLink.InitializeMetaFields();
                     importData.MetaObjects.AddLink(metaLink);
                  }
               }
            }
         }
      }

      private void EmitStatus(string message)
      {
         // The null-conditional lets the generator run with no subscriber attached.
         ProgressChanged?.Invoke(message, itemsProcessed, TotalItems);
      }
   }
}
