using System.ComponentModel.DataAnnotations;

using ReqIFExchange.Database.Models.HALM;
using ReqIFExchange.ReqIF.Mapping;

namespace ReqIFExchange.Database.Models.Mapping;

/// <summary>
/// Persistent model that stores one import mapping between ReqIF objects and HALM fields.
/// </summary>
public class CTTImportMappingModel
{
    /// <summary>
    /// Gets or sets the collection of type mappings stored in this import mapping.
    /// </summary>
    public List<CTTTypeMappingModel> TypeMapping { get; set; } = new List<CTTTypeMappingModel>();

    /// <summary>
    /// Gets or sets the primary key.
    /// </summary>
    [Key]
    public uint Id { get; set; }

    /// <summary>
    /// Gets or sets name of the file from which the mapping was read if it originates from a file.
    /// </summary>
    public string Filename { get; set; }

    /// <summary>
    /// Gets or sets free-form mapping description.
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// Gets or sets value that indicates whether the mapping should be hidden from import selection lists.
    /// </summary>
    public bool IsHiddenForImport { get; set; }

    /// <summary>
    /// Gets or sets value that records when this mapping was last used.
    /// </summary>
    public DateTimeOffset LastUsed { get; set; }

    /// <summary>
    /// Gets or sets related HALM project.
    /// </summary>
    [Required]
    public CTTHALMProjectModel HALMProject { get; set; }

    /// <summary>
    /// Gets or sets the related HALM project identifier.
    /// </summary>
    public string HALMProjectId { get; set; }

    /// <summary>
    /// Creates a persistent import mapping model from a runtime ReqIF mapping.
    /// </summary>
    /// <param name="dbContext">Database context used to resolve or create related entities.</param>
    /// <param name="projectUUID">UUID of the target HALM project.</param>
    /// <param name="reqIFMapping">Runtime ReqIF mapping definition.</param>
    public static async Task<CTTImportMappingModel> CreateCTTImportMappingModelAsync( CTTReqIFDbContext dbContext, string projectUUID, CTTReqIFMapping reqIFMapping )
    {
        // The project may be null here; the null-conditional passes a null key on to the mapping.
        var projectModel = await dbContext.GetOrCreateProjectAsync( projectUUID );

        var result =
            new CTTImportMappingModel() {
                Description = reqIFMapping.Description,
                LastUsed = DateTimeOffset.UtcNow,
                HALMProjectId = projectModel?.Id,
                Filename = reqIFMapping.OriginalFilename
            };

        // Document, requirement and link types are added in that order, then the document-type
        // field last, so the list order follows that sequence.
        await InitializeTypeMappings( dbContext, projectUUID, reqIFMapping.DocumentTypes, result );
        await InitializeTypeMappings( dbContext, projectUUID, reqIFMapping.RequirementTypes, result );
        await InitializeTypeMappings( dbContext, projectUUID, reqIFMapping.LinkTypes, result );
        await CreateAndAddDocumentTypeFieldMapping( dbContext, projectUUID, result, reqIFMapping );

        return result;
    }


    /// <summary>
    /// Creates type-mapping models from validated field mappings and appends them to this import model.
    /// </summary>
    /// <param name="dbContext">Database context used to resolve or create related entities.</param>
    /// <param name="projectUUID">UUID of the target HALM project.</param>
    /// <param name="fieldMappings">Validated ReqIF field mappings from which type mappings are created.</param>
    public async Task CreateAndAddMappingModelsBasedOnFieldMappingsAsync( CTTReqIFDbContext dbContext, string projectUUID, IReadOnlyList<CTTReqIFFieldMapping> fieldMappings )
    {
        // Only include validly mapped fields and exclude document-level specification type fields.
        var validMappings = fieldMappings
            .Where( x => x.IsMappedToValidFieldDefinition()
                      && x.ReqIFAttribute.ID != "ReqIFSpecificationTypeAttributeDefinition" );

        // Capacity grows by the number of valid mappings before the loop; the query is enumerated
        // twice, once for the count and once for the loop.
        TypeMapping.Capacity += validMappings.Count();
        foreach ( var fieldMapping in validMappings )
        {
            await CreateAndAddSingleMappingModelBasedOnFieldMappingAsync( dbContext, projectUUID, fieldMapping );
        }
    }


    /// <summary>
    /// Adds a document type field mapping to the import mapping when it is mapped to a valid field definition.
    /// </summary>
    /// <param name="dbContext">Database context used to resolve or create related entities.</param>
    /// <param name="projectUUID">UUID of the target HALM project.</param>
    /// <param name="importMappingModel">Import mapping model that should receive the generated field mapping.</param>
    /// <param name="reqIFMapping">Runtime ReqIF mapping that contains the document type field definition.</param>
    private static async Task CreateAndAddDocumentTypeFieldMapping( CTTReqIFDbContext dbContext, string projectUUID, CTTImportMappingModel importMappingModel, CTTReqIFMapping reqIFMapping )
    {
        // Skipped entirely when the document-type field has no valid target, so no type mapping
        // row is made for it.
        if ( reqIFMapping.DocumentTypeField.IsMappedToValidFieldDefinition() )
        {
            await importMappingModel.CreateAndAddSingleMappingModelBasedOnFieldMappingAsync( dbContext, projectUUID, reqIFMapping.DocumentTypeField );
        }
    }

    /// <summary>
    /// Adds type mappings that match the ReqIF specification.
    /// </summary>
    /// <param name="dbContext">Database context used to resolve or create related entities.</param>
    /// <param name="projectUUID">UUID of the target HALM project.</param>
    /// <param name="typeMappingList">Collection of ReqIF type mappings to evaluate.</param>
    /// <param name="importTypeMappingModel">Import mapping model that should receive type mappings.</param>
    private static async Task InitializeTypeMappings<TMAPPING>( CTTReqIFDbContext dbContext, string projectUUID, IEnumerable<TMAPPING> typeMappingList, CTTImportMappingModel importTypeMappingModel )
        where TMAPPING : ITTReqIFTypeMapping
    {
        // Analyzes the incoming mapping specification and creates corresponding database models to enable reuse during import/export processing.
        var validTypeMappings = typeMappingList
            .Where( x => x.IsMappedToValidPELROBEX() );
        // The filter is enumerated twice, for the count and the loop, so it must give the same
        // items both times.
        importTypeMappingModel.TypeMapping.Capacity += validTypeMappings.Count();
        foreach ( var typeMapping in validTypeMappings )
        {
            // Creating a type mapping also appends its field mappings to this list before the type
            // mapping itself is added, so field entries precede their owning type in the list.
            importTypeMappingModel.TypeMapping.Add( await CTTTypeMappingModel.CreateCTTTypeMappingModelAsync( dbContext, projectUUID, importTypeMappingModel, typeMapping ) );
        }
    }


    /// <summary>
    /// Creates type-mapping models for enum value mappings that were manually mapped in the UI.
    /// </summary>
    /// <param name="dbContext">Database context used to resolve or create related entities.</param>
    /// <param name="typeMappingModel">Type mapping model that receives enum mappings.</param>
    /// <param name="enumFieldMapping">Runtime ReqIF enum mapping.</param>
    private async Task CreateAndAddEnumMappingModelsAsync( CTTReqIFDbContext dbContext, CTTTypeMappingModel typeMappingModel, CTTReqIFEnumFieldMapping enumFieldMapping )
    {
        // The parentModelID is determined by resolving HALMType or HALMTypeId from typeMappingModel.
        // When the typeMappingModel is being added to the database, HALMType is null, so we must use
        // the value from HALMTypeId instead.
        var parentModelID = typeMappingModel.HALMType?.Id ?? typeMappingModel.HALMTypeId;
        // Only values marked as manually mapped to a valid item are stored; other statuses are
        // left to the auto-map flag at import time.
        foreach ( var enumValueMapping in enumFieldMapping.ValueMappings.Mappings )
        {
            if ( enumValueMapping.Status == CTTReqIFEnumValueMapping.EnumValueMappingStatus.ManuallyMappedToValid )
            {
                var reqIFTypeModel = await dbContext.GetOrCreateReqIFTypeAsync( enumValueMapping.EnumValue.Identifier );
                // Menu items are resolved under the field's type id, so the same label under
                // another field is a separate item.
                var halmMenuItemModel = await dbContext.GetOrCreateMenuItemAsync( parentModelID, enumValueMapping.MenuItemLabel );
                // The foreign keys stay unset; they are filled from the navigations when the
                // context saves the graph.
                typeMappingModel.EnumToMenuItemMapping.Add( new CTTEnumMappingModel {
                    ReqIFType = reqIFTypeModel,
                    HALMMenuItem = halmMenuItemModel,
                } );
            }
        }
    }

    /// <summary>
    /// Creates individual mapping models that match the given field mapping to a type mapping model.
    /// </summary>
    /// <param name="dbContext">Database context used to resolve or create related entities.</param>
    /// <param name="projectUUID">UUID of the target HALM project.</param>
    /// <param name="fieldMapping">ReqIF field mapping to convert into persistence models.</param>
    private async Task CreateAndAddSingleMappingModelBasedOnFieldMappingAsync( CTTReqIFDbContext dbContext, string projectUUID, CTTReqIFFieldMapping fieldMapping )
    {
        // A field mapping is stored as its own type mapping, with the field's identifier in place
        // of a type.
        var typeMappingModel = await CTTTypeMappingModel.CreateCTTTypeMappingModelAsync( dbContext, projectUUID, this, fieldMapping );
        if ( fieldMapping is CTTReqIFEnumFieldMapping enumFieldMapping )
        {
            typeMappingModel.IsEnumFieldMapping = true;
            // Records whether unmatched values may be created or mapped during import instead of
            // being listed one by one.
            typeMappingModel.IsEnumFieldAutoMapped = enumFieldMapping.CreateOrMapUnmappedValues;

            await CreateAndAddEnumMappingModelsAsync( dbContext, typeMappingModel, enumFieldMapping );
        }
        TypeMapping.Add( typeMappingModel );
    }
}
