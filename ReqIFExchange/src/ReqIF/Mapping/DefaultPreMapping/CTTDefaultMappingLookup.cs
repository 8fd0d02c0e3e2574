using PELROBEXDotNetCore;
using ReqIFExchange.ReqIF.Mapping.DefaultPreMapping.JSON;
using ReqIFExchange.RPC;
using ReqIFExchange.ReqIF.Types;
using Serilog;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ReqIFExchange.ReqIF.Mapping.DefaultPreMapping
{
    /// <summary>
    /// Provides lookup of field mappings by loading default mapping files.
    /// </summary>
    public class CTTDefaultMappingLookup : ITTPreMappingLookup
    {
        private readonly CTTServerDataLookup serverDataLookup;

        /// <summary>
        /// These indexes are keyed by ReqIF LongName from the mapping file, not by ReqIF
        /// identifiers, so lookups depend on names matching exactly.
        /// </summary>
        private readonly Dictionary<string, ITTPreMappingField> defaultSpecificationFieldMappings = new Dictionary<string, ITTPreMappingField>();
        private readonly Dictionary<string, ITTPreMappingField> defaultSpecObjectFieldMappings    = new Dictionary<string, ITTPreMappingField>();
        private readonly Dictionary<string, ITTPreMappingField> defaultSpecRelationFieldMappings  = new Dictionary<string, ITTPreMappingField>();

        private readonly Dictionary<string, ITTPreMappingType>  defaultSpecObjectMapping         = new Dictionary<string, ITTPreMappingType>();
        private readonly Dictionary<string, ITTPreMappingType>  defaultSpecRelationMapping       = new Dictionary<string, ITTPreMappingType>();

        /// <summary>
        /// Logs under the CTTDefaultMappingLookupField context, not this class.
        /// </summary>
        private static readonly ILogger Logger = Log.ForContext<CTTDefaultMappingLookupField>();

        protected CTTDefaultMappingLookup(CTTServerDataLookup serverDataLookup, string projectUUID)
        {
            this.serverDataLookup = serverDataLookup;
            ProjectUUID  = projectUUID;
        }

        /// <summary>
        /// The PELROBEX ReqIF Server UUID of the PELROBEX Server project that the mapped to types and fields are in.
        /// </summary>
        public string ProjectUUID { get; set; }

        /// <summary>
        /// The ReqIF Exchange database identifier of the mapping model that this default mapping lookup is based on.
        /// </summary>
        public uint? MappingID => null;

        /// <summary>
        /// Create a default mapping lookup for the specified project, based on the default mapping from the mapping file
        /// in the directory of the executable of ReqIF Exchange.
        /// </summary>
        public static async Task<CTTDefaultMappingLookup> CreateDefaultMappingLookup(CTTServerDataLookup inServerDataLookup, string inProjectUUID)
        {
            // PopulateMappingLookup loads the project's mapping file again; only this first copy
            // is used to fill the indexes.
            var defaultMappingFile = await CTTDefaultMappingFileManager.LoadMappingFileForProject(inProjectUUID);

            var result = new CTTDefaultMappingLookup(inServerDataLookup, inProjectUUID);
            await result.PopulateMappingLookup(defaultMappingFile);
            return result;
        }

        /// <summary>
        /// Get the mapping for the specification attribute that holds the HALM type to use for imported ReqIF documents.
        /// </summary>
        public ITTPreMappingField GetDocumentTypeFieldMapping()
        {
            // This mapping is currently unsupported or the default mapping file, so always return null.
            return null;
        }

        /// <summary>
        /// Get an attribute mapping for a specification type, specification object type, or specification relation type.
        /// </summary>
        public ITTPreMappingField GetFieldMapping(CTTReqIFSpecType specType, CTTReqIFAttributeDefinition attributeDefinition)
        {
            ITTPreMappingField result;
            if (specType is CTTReqIFSpecificationType specificationType)
            {
                result = GetFieldMapping(specificationType, attributeDefinition);
            }
            else if (specType is CTTReqIFSpecObjectType specObjectType)
            {
                result = GetFieldMapping(specObjectType, attributeDefinition);
            }
            else if (specType is CTTReqIFSpecRelationType specRelationType)
            {
                result = GetFieldMapping(specRelationType, attributeDefinition);
            }
            else
            {
                Logger.Error("CTTDefaultMappingLookup::GetFieldMapping - Unrecognized ReqIFSpecType [{specType}].", specType.GetType());
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Get an attribute mapping for a specification type.
        /// </summary>
        public ITTPreMappingField GetFieldMapping(CTTReqIFSpecificationType specificationType, CTTReqIFAttributeDefinition attributeDefinition)
        {
            // A LongName absent from the file yields null. A missing LongName is skipped as in
            // GetTypeMapping, because dictionary keys cannot be null.
            ITTPreMappingField result = null;
            if (attributeDefinition.LongName != null)
            {
                defaultSpecificationFieldMappings.TryGetValue(attributeDefinition.LongName, out result);
            }
            return result;
        }

        /// <summary>
        /// Get an attribute mapping for a specification object type.
        /// </summary>
        public ITTPreMappingField GetFieldMapping(CTTReqIFSpecObjectType specObjectType, CTTReqIFAttributeDefinition attributeDefinition)
        {
            ITTPreMappingField result = null;
            if (attributeDefinition.LongName != null)
            {
                defaultSpecObjectFieldMappings.TryGetValue(attributeDefinition.LongName, out result);
            }
            return result;
        }

        /// <summary>
        /// Get an attribute mapping for a specification relation type.
        /// </summary>
        public ITTPreMappingField GetFieldMapping(CTTReqIFSpecRelationType specRelationType, CTTReqIFAttributeDefinition attributeDefinition)
        {
            ITTPreMappingField result = null;
            if (attributeDefinition.LongName != null)
            {
                defaultSpecRelationFieldMappings.TryGetValue(attributeDefinition.LongName, out result);
            }
            return result;
        }

        /// <summary>
        /// Get the type mapping for a specification object type.
        /// </summary>
        public ITTPreMappingType GetTypeMapping(CTTReqIFSpecObjectType specObjectType)
        {
            ITTPreMappingType result = null;
            // Blank or missing names are skipped because dictionary keys cannot be null.
            if (!string.IsNullOrWhiteSpace(specObjectType?.LongName))
            {
                defaultSpecObjectMapping.TryGetValue(specObjectType.LongName, out result);
            }
            return result;
        }

        /// <summary>
        /// Get the type mapping for a specification relation type.
        /// </summary>
        public ITTPreMappingType GetTypeMapping(CTTReqIFSpecRelationType specRelationType)
        {
            ITTPreMappingType result = null;
            if (!string.IsNullOrWhiteSpace(specRelationType?.LongName))
            {
                defaultSpecRelationMapping.TryGetValue(specRelationType.LongName, out result);
            }
            return result;
        }

        /// <summary>
        /// Build indices for the specified default mapping.
        /// </summary>
        protected async Task PopulateMappingLookup(CTTDefaultMappingFile defaultMappingFile)
        {
            var defaultMappingFileForProject = await CTTDefaultMappingFileManager.LoadMappingFileForProject(ProjectUUID);

            // The five indexes are filled in parallel; each task writes only its own dictionary,
            // so no locking is needed, provided the server lookups tolerate concurrent reads.
            var populateSpecificationFieldMappingsTask = Task.Run(() => PopulateFieldMappingsIndex(TableID.RequirementDocuments, defaultMappingFile.DocumentFields,      defaultSpecificationFieldMappings));
            var populateSpecObjectFieldMappingsTask    = Task.Run(() => PopulateFieldMappingsIndex(TableID.Requirements,  defaultMappingFile.RequirementFields,    defaultSpecObjectFieldMappings));
            var populateSpecRelationFieldMappingsTask  = Task.Run(() => PopulateFieldMappingsIndex(TableID.Links, defaultMappingFile.LinkFields,           defaultSpecRelationFieldMappings));

            var populateSpecObjectMappingsTask         = Task.Run(() => PopulateSpecObjectMappingsIndex(defaultMappingFile.ObjectTypes, defaultSpecObjectMapping));
            var populateSpecRelationMappingsTask       = Task.Run(() => PopulateSpecRelationMappingIndex(defaultMappingFile.LinkTypes, defaultSpecRelationMapping));

            // Any exception from one task, such as a duplicate ReqIFName, surfaces here and fails
            // creation.
            await Task.WhenAll(populateSpecificationFieldMappingsTask, populateSpecObjectFieldMappingsTask, populateSpecRelationFieldMappingsTask, populateSpecObjectMappingsTask, populateSpecRelationMappingsTask);
        }

        /// <summary>
        /// Build index to lookup type mappings for ReqIF object types (SpecObjectType).
        /// </summary>
        private void PopulateSpecObjectMappingsIndex(List<CTTDefaultMappingType> defaultMappingTypes, Dictionary<string, ITTPreMappingType> index )
        {
            // Clearing first lets repopulation replace, not merge, entries.
            index.Clear();
            foreach (var defaultSpecObjectType in defaultMappingTypes)
            {
                var typeName = defaultSpecObjectType.HALMType.TypeName;
                // Object types are resolved by type name, so a renamed requirement type drops out
                // with a warning.
                var specObjectTypeDef = serverDataLookup.RequirementTypeLookup.GetRequirementTypeByName(typeName);
                if (specObjectTypeDef == null)
                {
                    Logger.Warning($"Cannot generate a default mapping from ReqIF '{defaultSpecObjectType.ReqIFName}' SpecObjectType " +
                                              $"to {Resources.PELROBEXProductName} {serverDataLookup.FieldLabelLookup.Requirements_LS} type '{typeName}' because the " +
                                              $"type was not found in the {Resources.PELROBEXProductName} project with UUID {ProjectUUID}");
                }
                else
                {
                    // Add throws if the file lists the same ReqIFName twice.
                    index.Add(defaultSpecObjectType.ReqIFName, new CTTDefaultMappingLookupType(specObjectTypeDef.Identifier));
                }
            }
        }

        /// <summary>
        /// Build index to lookup type mappings for ReqIF relation types (SpecRelationType).
        /// </summary>
        private void PopulateSpecRelationMappingIndex(List<CTTDefaultMappingType> defaultMappingTypes, Dictionary<string, ITTPreMappingType> index)
        {
            index.Clear();
            foreach (var defaultSpecRelationType in defaultMappingTypes)
            {
                var typeName = defaultSpecRelationType.HALMType.TypeName;
                var linkDefinition = serverDataLookup.LinkDefinitionLookup.GetLinkDefinition(defaultSpecRelationType.HALMType.TypeName);
                if (linkDefinition == null)
                {
                    Logger.Warning($"Cannot generate a default mapping from ReqIF '{defaultSpecRelationType.ReqIFName}' SpecRelationType " +
                                   $"to {Resources.PELROBEXProductName} link definition '{typeName}' because the " +
                                   $"definition was not found in the {Resources.PELROBEXProductName} project with UUID {ProjectUUID}");
                }
                else
                {
                    index.Add(defaultSpecRelationType.ReqIFName, new CTTDefaultMappingLookupType(linkDefinition.Identifier));
                }
            }
        }

        /// <summary>
        /// Build index to lookup field mappings for ReqIF attribute (AttributeDefinition).
        /// </summary>
        private void PopulateFieldMappingsIndex(TableID entityType, List<CTTDefaultMappingField> defaultMappingFields, Dictionary<string, ITTPreMappingField> index)
        {
            index.Clear();
            foreach (var defaultMappingField in defaultMappingFields)
            {
                var fieldMapping = GetMappingLookupField(entityType, defaultMappingField);
                if (fieldMapping != null)
                {
                    index.Add(defaultMappingField.ReqIFName, fieldMapping);
                }
            }
        }

        /// <summary>
        /// Create a lookup field for the specified ReqIF attribute (AttributeDefinition) and PELROBEX field definition.
        /// </summary>
        private ITTPreMappingField GetMappingLookupField(TableID entityType, CTTDefaultMappingField defaultMappingField)
        {
            CTTDefaultMappingLookupField result = null;
            // Matched by field code or name within the given entity table, so the same code can
            // resolve to different fields for documents, requirements and links.
            var fieldDefinition = serverDataLookup.FieldLookup.GetFieldDefinitionByCodeOrName(entityType, defaultMappingField.HALMType.FieldCode);
            if (fieldDefinition == null)
            {
                Logger.Warning($"Cannot generate a default mapping from ReqIF '{defaultMappingField.ReqIFName}' AttributeDefinition " +
                               $"to {Resources.PELROBEXProductName} '{defaultMappingField.HALMType.FieldCode}'  {serverDataLookup.FieldLabelLookup.GetLowerCaseSingular(entityType)} field definition because a " +
                               $"field was not found in the {Resources.PELROBEXProductName} project with UUID {ProjectUUID}.");
            }
            else
            {
                // The priority from the file is kept so callers can choose among several fields
                // matched to one attribute.
                result = new CTTDefaultMappingLookupField(fieldDefinition, defaultMappingField.Priority);
            }
            return result;
        }
    }
}
