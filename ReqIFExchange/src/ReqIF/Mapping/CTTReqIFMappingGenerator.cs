/*
 * Builds a complete ReqIF mapping from a parsed ReqIF source, pairing each ReqIF type and
 * attribute with stored pre-mappings and with link definitions from the server. Generate resets
 * the progress counters and fills in the description and database ID. It then walks specification
 * types, spec object types and relation types in that order. For each type it creates a type
 * mapping, registers it, generates its field mappings and raises a progress event. Cancellation is
 * checked once per type. The counters are instance state, reset at the start of each Generate.
 */
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Fields;
using PELROBEXDotNetCore.Links;
using BelveNor.Utility;
using ReqIFExchange.ReqIF.Types;
using ReqIFExchange.RPC;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ReqIFExchange.ReqIF.Mapping
{
    public class CTTReqIFMappingGenerator : ITTProgressEmitter
    {
        private const string GeneratingMappingsStatusMessage = "Generating ReqIF mappings.";
        private static readonly ILogger Logger = Log.ForContext<CTTReqIFMappingGenerator>();
        private readonly ITTPreMappingLookup mappingLookup;
        private readonly CTTServerDataLookup serverDataLookup;

        public CTTReqIFMappingGenerator(ITTPreMappingLookup mappingLookup, CTTServerDataLookup serverDataLookup)
        {
            this.mappingLookup = mappingLookup;
            this.serverDataLookup = serverDataLookup;
        }

        /// <summary>
        /// Raised after each type is processed, with a fixed status message, the running count and
        /// the total computed by ResetStatus.
        /// </summary>
        public event ProgressEventHandler ProgressChanged;

        public CTTReqIFMapping Generate(ITTReqIFDataSource reqIFData, CancellationToken cancellationToken)
        {
            var mappings = new CTTReqIFMapping();

            this.ResetStatus(reqIFData);
            if (reqIFData.Header != null)
            {
                // Uses the first non-null of title, comment and original file name, else empty.
                // With no header, Description stays null.
                mappings.Description =
                    reqIFData.Header.Title ??
                    reqIFData.Header.Comment ??
                    reqIFData.OriginalReqIFFilename ??
                    String.Empty;
            }

            mappings.DatabaseMappingID = this.mappingLookup.MappingID;

            // Generation order is actually important since we need the specifications before the specifications are processed!
            this.GenerateSpecificationMappings(reqIFData, mappings, cancellationToken);
            // Spec object and relation types follow the specifications. Each section adds to a
            // different list of the mapping.
            this.GenerateSpecObjectMappings(reqIFData, mappings, cancellationToken);
            this.GenerateSpecRelationMappings(reqIFData, mappings, cancellationToken);

            return mappings;
        }

        /// <summary>
        /// Generates a set of field mappings from the given arguments, which are the parent
        /// type and collection of attribute definitions to create field mapping entries for.
        /// </summary>
        /// <param name="reqIFSpecType"></param>
        /// <param name="reqIFAttributes"></param>
        public void GenerateFieldMappings(CTTReqIFSpecType reqIFSpecType, ITTReqIFFieldMappingLookup fieldMappingLookup,
            IReadOnlyCollection<CTTReqIFAttributeDefinition> reqIFAttributes)
        {
            // Every attribute gets exactly one field mapping. When no pre-mapping exists, both
            // preMapping and pelrobexDef are null, which leaves an unmapped field that can still
            // be edited later.
            foreach (var reqIFAttDef in reqIFAttributes)
            {
                var preMapping = this.mappingLookup.GetFieldMapping(reqIFSpecType, reqIFAttDef);
                var pelrobexDef = preMapping?.GetPELROBEXFieldDefinition();

                switch (reqIFAttDef)
                {
                    case CTTReqIFAttributeDefinitionEnumeration enumDefinition:
                    {
                        // Enumeration attributes also get per-value mappings seeded from the
                        // pre-mapping. Auto-mapping of unmapped values is off unless the
                        // pre-mapping turns it on.
                        var valueMappings = enumDefinition.CreateDefaultValueMappings(preMapping);
                        var enumMapping = new CTTReqIFEnumFieldMapping(enumDefinition, pelrobexDef)
                        {
                            RelatedDefaultMapping = preMapping
                        };
                        enumMapping.ValueMappings.AddValueMappings(valueMappings);
                        enumMapping.CreateOrMapUnmappedValues = preMapping?.IsEnumAutoMapped ?? false;
                        fieldMappingLookup.AddFieldMapping(enumMapping);
                        break;
                    }
                    default:
                    {
                        // Non-enumeration attributes pass null mapping text, so
                        // ProvidedMappingText later falls back to the mapped field's code, if any.
                        fieldMappingLookup.AddNewFieldMapping(reqIFAttDef, pelrobexDef, null, preMapping);
                        break;
                    }
                }
            }
        }

        private void GenerateSpecObjectMappings(ITTReqIFDataSource reqIFData, CTTReqIFMapping mappings,
            CancellationToken cancellationToken)
        {
            // A null collection is skipped, so no requirement types are added.
            if (reqIFData.SpecObjectTypes != null)
            {
                foreach (var reqIFSpecObjectType in reqIFData.SpecObjectTypes)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    var typeMapping = this.mappingLookup.GetTypeMapping(reqIFSpecObjectType);
                    var typeIdentifier = typeMapping?.TypeIdentifier;

                    // typeIdentifier may be null, which yields a requirement type mapping with no
                    // target type.
                    var ourMapping = new CTTReqIFRequirementTypeMapping(reqIFSpecObjectType, typeIdentifier);
                    // AddMapping indexes by ReqIF ID through Dictionary.Add, so a duplicate ID
                    // throws ArgumentException.
                    mappings.AddMapping(ourMapping);

                    this.GenerateFieldMappings(reqIFSpecObjectType, ourMapping.FieldMappingLookup,
                        reqIFSpecObjectType.Attributes);

                    this.UpdateStatusForProcessedType();
                }
            }
        }

        private void GenerateSpecificationMappings(ITTReqIFDataSource reqIFData, CTTReqIFMapping mappings,
            CancellationToken cancellationToken)
        {
            if (reqIFData.SpecificationTypes != null)
            {
                // First, do the special document types
                var specTypeField = this.mappingLookup.GetDocumentTypeFieldMapping();
                // A synthetic enumeration built from the whole set of specification types. It
                // backs the document-type field, which is created only when SpecificationTypes is
                // not null.
                var attribute = new CTTReqIFAttributeDefinitionSpecTypeEnum(reqIFData.SpecificationTypes);
                var valueMappings = attribute.CreateDefaultValueMappings(specTypeField);
                mappings.DocumentTypeField = new CTTReqIFDocumentTypeFieldMapping(attribute, specTypeField?.GetPELROBEXFieldDefinition())
                {
                    CreateOrMapUnmappedValues = specTypeField?.IsEnumAutoMapped ?? false
                };
                mappings.DocumentTypeField.ValueMappings.AddValueMappings(valueMappings);

                foreach (var specification in reqIFData.SpecificationTypes)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    // Unlike the other types, document types are built by a factory that uses the
                    // server's field label lookup rather than a pre-mapping.
                    var ourMapping = CTTReqIFDocumentTypeMapping.CreateDocumentTypeMapping(specification, this.serverDataLookup.FieldLabelLookup);
                    mappings.AddMapping(ourMapping);

                    this.GenerateFieldMappings(specification, ourMapping.FieldMappingLookup, specification.Attributes);

                    this.UpdateStatusForProcessedType();
                }
            }
        }

        private void GenerateSpecRelationMappings(ITTReqIFDataSource reqIFData, CTTReqIFMapping mappings,
            CancellationToken cancellationToken)
        {
            if (reqIFData.SpecRelationTypes != null)
            {
                foreach (var specRelationType in reqIFData.SpecRelationTypes)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    var typeMapping = this.mappingLookup.GetTypeMapping(specRelationType);
                    CTTPeerLinkDefinition linkDefinition = null;
                    // The server is queried for a link definition only when the pre-mapping
                    // supplies a type identifier. Otherwise the link mapping is created unmapped.
                    if (typeMapping?.TypeIdentifier != null)
                    {
                        linkDefinition = this.GetLinkDefinitionForTypeIdentifier(typeMapping.TypeIdentifier);
                    }

                    // Empty mapping text: no user text exists at generation time.
                    var ourMapping = new CTTReqIFLinkTypeMapping(specRelationType, linkDefinition, "");
                    mappings.AddMapping(ourMapping);

                    this.GenerateFieldMappings(specRelationType, ourMapping.FieldMappingLookup, specRelationType.Attributes);

                    this.UpdateStatusForProcessedType();
                }
            }
        }

        private CTTPeerLinkDefinition GetLinkDefinitionForTypeIdentifier(CTTTypeIdentifier linkIdentifier)
        {
            // Resolution uses only the identifier's subtype ID.
            return this.serverDataLookup.LinkDefinitionLookup.GetLinkDefinition(linkIdentifier.SubtypeID);
        }

        private void ResetStatus(ITTReqIFDataSource data)
        {
            this.itemsProcessed = 0;
            // Null collections count as zero. For example, 3 spec object types, 2 specification
            // types and null relation types give a total of 5. The document-type field is not
            // counted.
            var specObjectCount = (uint)(data.SpecObjectTypes?.Count ?? 0);
            var specificationCount = (uint)(data.SpecificationTypes?.Count ?? 0);
            var specRelationCount = (uint)(data.SpecRelationTypes?.Count ?? 0);
            this.totalItems = specObjectCount + specificationCount + specRelationCount;
        }

        private void UpdateStatusForProcessedType()
        {
            // Incremented before raising, so with a total of 5 the final event reports 5 of 5.
            this.itemsProcessed++;
            this.ProgressChanged?.Invoke(GeneratingMappingsStatusMessage, this.itemsProcessed, this.totalItems);
        }

        private uint itemsProcessed;
        private uint totalItems;
    }
}
