using PELROBEXDotNetCore;
using Microsoft.EntityFrameworkCore;
using ReqIFExchange.Database;
using ReqIFExchange.Database.Models.HALM;
using ReqIFExchange.Database.Models.Mapping;
using ReqIFExchange.RPC;
using ReqIFExchange.ReqIF.Types;
using ReqIFExchange.ReqIF.Types.DataTypes;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ReqIFExchange.ReqIF.Mapping.PreviousPreMapping
{
    /// <summary>
    /// Provides lookup of PELROBEX field mappings for ReqIF fields and datatypes by using previous mappings stored in the local
    /// ReqIF Exchange database.
    /// </summary>
    public class CTTPreviousMappingLookup : ITTPreMappingLookup
    {
        /// <summary>
        /// Loaded once and never reassigned; every lookup in this class reads its TypeMapping
        /// collection, so a lookup built around a missing model can never answer.
        /// </summary>
        private readonly CTTImportMappingModel     previousMappingModel;
        private readonly CTTServerDataLookup       serverData;
        /// <summary>
        /// Built lazily on first lookup and keyed by ReqIFTypeId, which covers spec types,
        /// attribute definitions and datatypes alike in one shared key space.
        /// </summary>
        private          Dictionary<string, CTTTypeMappingModel> typeMappingsIndex;

        private static readonly ILogger Logger = Log.ForContext<CTTPreviousMappingLookup>();

        protected CTTPreviousMappingLookup(CTTImportMappingModel previousMappingModel, CTTServerDataLookup serverDataLookup, string projectUUID)
        {
            this.previousMappingModel = previousMappingModel;
            this.serverData           = serverDataLookup;
            ProjectUUID               = projectUUID;
        }

        /// <summary>
        /// The PELROBEX ReqIF Server UUID of the PELROBEX Server project that the mapped to types and fields are in.
        /// </summary>
        public string ProjectUUID { get; }

        /// <summary>
        /// The ReqIF Exchange database identifier of the mapping model that this default mapping lookup is based on.
        /// </summary>
        public uint? MappingID => previousMappingModel?.Id;

        /// <summary>
        /// The name of the OSLC file that this mapping was originally created from.
        /// </summary>
        public string OriginalFilename => previousMappingModel?.Filename;

        /// <summary>
        /// Create a previous mapping lookup for the specified project based on the latest previous mapping.
        /// </summary>
        public static async Task<CTTPreviousMappingLookup> CreatePreviousMappingLookup(ITTReqIFServiceConfiguration configuration, CTTServerDataLookup serverDataLookup, string projectUUID, uint previousMappingID)
        {
            // Throws CTTReqIFException when no mapping matches both the ID and the project, so a
            // returned lookup always wraps a loaded model.
            var mappingModel = await LoadPreviousMapping(configuration, previousMappingID, projectUUID);
            return new CTTPreviousMappingLookup(mappingModel, serverDataLookup, projectUUID);
        }

        /// <summary>
        /// Get the type attribute mapping for ReqIFSpecificationType. This field mapping may provide the HALM type to
        /// use to create the exported document in a project.
        /// </summary>
        public ITTPreMappingField GetDocumentTypeFieldMapping()
        {
            // This is the field on a ReqIF spec document that determines the type of the SpecObjects in that document.
            return GetAttributeDefinitionMapping("ReqIFSpecificationTypeAttributeDefinition");
        }

        /// <summary>
        /// Get an attribute mapping for a specification type, specification object type, or specification relation type.
        /// </summary>
        public ITTPreMappingField GetFieldMapping(CTTReqIFSpecType specType, CTTReqIFAttributeDefinition attributeDefinition)
        {
            ITTPreMappingField result;
            // Dispatch is on the runtime type; a spec type of any other kind is logged and yields
            // null rather than throwing.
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
                Logger.Error("CTTPreviousMappingLookup::GetFieldMapping - Unrecognized ReqIFSpecType [{specType}].", specType.GetType());
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Get an attribute mapping for a specification type.
        /// </summary>
        public ITTPreMappingField GetFieldMapping(CTTReqIFSpecificationType specificationType, CTTReqIFAttributeDefinition attributeDefinition)
        {
            // The spec type is not consulted: lookups are keyed only by the attribute definition's
            // ID, so the same attribute ID maps identically under any owning type.
            return GetAttributeDefinitionMapping(attributeDefinition);
        }

        /// <summary>
        /// Get an attribute mapping for a specification object type.
        /// </summary>
        public ITTPreMappingField GetFieldMapping(CTTReqIFSpecObjectType specObjectType, CTTReqIFAttributeDefinition attributeDefinition)
        {
            return GetAttributeDefinitionMapping(attributeDefinition);
        }

        /// <summary>
        /// Get an attribute mapping for a specification relation type.
        /// </summary>
        public ITTPreMappingField GetFieldMapping(CTTReqIFSpecRelationType specRelationType, CTTReqIFAttributeDefinition attributeDefinition)
        {
            return GetAttributeDefinitionMapping(attributeDefinition);
        }

        /// <summary>
        /// Get the type mapping for a specification object type.
        /// </summary>
        public ITTPreMappingType GetTypeMapping(CTTReqIFSpecObjectType specObjectType)
        {
            CTTPreviousPreMappingType result = null;
            // Null when the ReqIF type was never mapped before; the method then returns null with
            // no warning logged.
            var   mappingTypeIdentifier = GetMappingModelTypeIdentifierForReqIFType(specObjectType);
            if (mappingTypeIdentifier != null)
            {
                CTTTypeIdentifier pelrobexTypeIdentifier = null;
                // Only requirement types are accepted for object types; a previous mapping that
                // pointed a SpecObjectType at any other entity is logged as an error and ignored.
                switch (mappingTypeIdentifier.EntityType)
                {
                    case TableID.Subtypes:
                        // The stored identifier is resolved against the live project, so a type
                        // deleted since the earlier import produces a warning and a null result
                        // instead of a dangling identifier.
                        var requirementType = serverData.RequirementTypeLookup.GetRequirementTypeByIdentifier(mappingTypeIdentifier);
                        if (requirementType != null)
                        {
                            pelrobexTypeIdentifier = requirementType.Identifier;
                        }
                        else
                        {
                            var typeLabel = serverData.FieldLabelLookup.Requirements_LS;
                            Logger.Warning($"Cannot generate a new mapping based on a previous mapping. Attempted to map ReqIF {specObjectType.Identifier} SpecObjectType " +
                                           $"to {Resources.PELROBEXProductName} {typeLabel} type with record ID {mappingTypeIdentifier.SubtypeID}, but the type was " +
                                           $"not found in the {Resources.PELROBEXProductName} project with UUID {ProjectUUID}");
                        }
                        break;
                    default:
                        Logger.Error("CTTPreviousMappingLookup::GetTypeMapping - Unhandled HALM Type [{entityType}]", mappingTypeIdentifier.EntityType);
                        break;
                }
                if (pelrobexTypeIdentifier != null)
                {
                    result = new CTTPreviousPreMappingType(pelrobexTypeIdentifier);
                }
            }
            return result;
        }

        /// <summary>
        /// Get the type mapping for a specification relation type.
        /// </summary>
        public ITTPreMappingType GetTypeMapping(CTTReqIFSpecRelationType specRelationType)
        {
            CTTPreviousPreMappingType result = null;
            var       mappingTypeIdentifier = GetMappingModelTypeIdentifierForReqIFType(specRelationType);
            if (mappingTypeIdentifier != null)
            {
                CTTTypeIdentifier pelrobexTypeIdentifier = null;
                // Only link definitions are accepted for relation types; any other stored entity
                // type is logged and yields null.
                switch (mappingTypeIdentifier.EntityType)
                {
                    case TableID.LinkDefinition:
                        // Resolved by SubtypeID alone against the live project's link definitions.
                        var linkDefinition = serverData.LinkDefinitionLookup.GetLinkDefinition(mappingTypeIdentifier.SubtypeID);
                        if (linkDefinition != null)
                        {
                            pelrobexTypeIdentifier = linkDefinition.Identifier;
                        }
                        else
                        {
                            const string typeLabel = "link definition";
                            Logger.Warning($"Cannot generate a new mapping based on a previous mapping. Attempted to map ReqIF {specRelationType.Identifier} SpecRelationType " +
                                           $"to {Resources.PELROBEXProductName} {typeLabel} with record ID {mappingTypeIdentifier.SubtypeID}, but the definition was " +
                                           $"not found in the {Resources.PELROBEXProductName} project with UUID {ProjectUUID}");
                        }
                        break;
                    default:
                        Logger.Error("CTTPreviousMappingLookup::GetTypeMapping - Unhandled HALM Type [{entityType}]", mappingTypeIdentifier.EntityType);
                        break;
                }
                if (pelrobexTypeIdentifier != null)
                {
                    result = new CTTPreviousPreMappingType(pelrobexTypeIdentifier);
                }
            }
            return result;
        }

        /// <summary>
        /// Load the previous mapping for the specified project based on the latest previous mapping in the ReqIF Exchange database.
        /// </summary>
        private static async Task<CTTImportMappingModel> LoadPreviousMapping(ITTReqIFServiceConfiguration configuration, uint previousMappingId, string projectUUID)
        {
            CTTImportMappingModel result = null;
            // The context is disposed before the result is used, which is why the query is
            // untracked and every navigation the lookups read is eagerly included here.
            using (var dbContext = configuration.CreateDbContext())
            {
                // TypeMapping is included twice so that both the HALMType branch and the
                // EnumToMenuItemMapping branch are loaded; the lookups dereference HALMType and
                // HALMMenuItem without null checks.
                result = await dbContext.ImportMappingModels
                    .Include(m => m.TypeMapping)
                        .ThenInclude(typeMapping => typeMapping.HALMType)
                    .Include(m => m.TypeMapping)
                        .ThenInclude(typeMapping => typeMapping.EnumToMenuItemMapping)
                            .ThenInclude(enumMapping => enumMapping.HALMMenuItem)
                    .AsNoTracking()
                    .AsSingleQuery() // We are using Include the Entity Framework will resulti in redundant SQL queries terrible query performance, so we request a single query in a single result set.
                    .FirstOrDefaultAsync(m => (m.Id == previousMappingId) && (m.HALMProjectId == projectUUID));
            }

            // A missing mapping is fatal for this lookup, unlike missing individual types or
            // fields later, which only log warnings.
            if (result == null)
            {
                Logger.Error($"Cannot create the ReqIF mapping file because the specified previous mappings were not found. Previous mapping ID: {previousMappingId}, ProjectUUID: {projectUUID}");
                throw new CTTReqIFException("The specified previous mappings were not found.");
            }

            return result;
        }

        /// <summary>
        /// Get the field mapping for the specified attribute.
        /// </summary>
        private CTTPreviousPreMappingField GetAttributeDefinitionMapping(CTTReqIFAttributeDefinition attribute)
        {
            return GetAttributeDefinitionMapping(attribute.ID);
        }

        /// <summary>
        /// Get the field mapping for the specified attribute.
        /// </summary>
        private CTTPreviousPreMappingField GetAttributeDefinitionMapping(string reqIFIdentifier)
        {
            CTTPreviousPreMappingField result = null;
            CTTTypeMappingModel          typeMappingModel     = GetTypeMappingModel(reqIFIdentifier);
            if (typeMappingModel != null)
            {
                // The field stored in the earlier mapping must still exist in the project;
                // otherwise null is returned silently and the attribute counts as unmapped.
                var fieldIdentifier = typeMappingModel.HALMType.GetFieldIdentifier();
                var pelrobexField        = serverData.FieldLookup.GetFieldDefinition(fieldIdentifier);
                if (pelrobexField != null)
                {
                    result = new CTTPreviousPreMappingField(typeMappingModel, pelrobexField, ProjectUUID);
                    // Menu items are resolved only for enum mappings, and before the field is
                    // handed back, so GetMappedMenuItem sees a populated index.
                    if (typeMappingModel.IsEnumFieldMapping)
                    {
                        result.PopulateMappedMenuItems(serverData.MenuLookup);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Get the HALM type identifier that maps to the specified ReqIF Identifier (SpecObjectType or SpecRelationType).
        /// </summary>
        private CTTTypeIdentifier GetMappingModelTypeIdentifierForReqIFType(CTTReqIFSpecType specType)
        {
            // Keyed by the ReqIF ID, not the LongName that the default lookup uses.
            CTTTypeMappingModel typeMapping = GetTypeMappingModel(specType.ID);
            CTTTypeIdentifier    result      = null;
            if (typeMapping != null)
            {
                result = typeMapping.HALMType.GetTypeIdentifier();
            }
            return result;
        }

        /// <summary>
        /// Get the type mapping model for the specified ReqIF identifier.
        /// </summary>
        private CTTTypeMappingModel GetTypeMappingModel(string reqIFIdentifier)
        {
            // The index is built once from the immutable model; later calls reuse it.
            if (typeMappingsIndex == null)
            {
                ReindexTypeMappings();
            }
            // An unknown identifier leaves result null rather than throwing.
            typeMappingsIndex.TryGetValue(reqIFIdentifier, out CTTTypeMappingModel result);
            return result;
        }

        /// <summary>
        /// Build the index to lookup type mappings by a ReqIF identifier of a SpecTypes, AttributeDefinitions, or datatypes.
        /// </summary>
        private void ReindexTypeMappings()
        {
            typeMappingsIndex = new Dictionary<string, CTTTypeMappingModel>();
            foreach (var typeMapping in previousMappingModel.TypeMapping)
            {
                // Add throws ArgumentException if two stored mappings share a ReqIFTypeId, so a
                // model with duplicate IDs fails on the first lookup.
                typeMappingsIndex.Add(typeMapping.ReqIFTypeId, typeMapping);
            }
        }
    }
}
