using System.ComponentModel.DataAnnotations;

using ReqIFExchange.Database.Models.HALM;
using ReqIFExchange.Database.Models.ReqIF;
using ReqIFExchange.ReqIF.Mapping;

namespace ReqIFExchange.Database.Models.Mapping;

/// <summary>
/// Persistent model of a single type mapping within an import mapping.
/// </summary>
public class CTTTypeMappingModel
{
    /// <summary>
    /// Gets or sets the mappings between HALM menu items and ReqIF values. Only applies to Enum values.
    /// </summary>
    public List<CTTEnumMappingModel> EnumToMenuItemMapping { get; set; } = new();

    /// <summary>
    /// Initializes an empty instance for deserialization and ORM usage.
    /// </summary>
    public CTTTypeMappingModel()
    {
    }

    /// <summary>
    /// Initializes a new instance for a mapping between HALM and ReqIF type models.
    /// </summary>
    /// <param name="importTypeMappingModel">Import mapping that owns the type mapping.</param>
    /// <param name="halmType">HALM type model.</param>
    /// <param name="reqIFType">ReqIF type model.</param>
    protected CTTTypeMappingModel( CTTImportMappingModel importTypeMappingModel, CTTHALMTypeModel halmType, CTTReqIFTypeModel reqIFType )
    {
        // Only navigations are set; key fields stay at default until the graph is saved.
        ImportMapping = importTypeMappingModel;
        HALMType = halmType;
        ReqIFType = reqIFType;
    }

    /// <summary>
    /// Gets or sets the primary key.
    /// </summary>
    [Key]
    public uint Id { get; set; }

    /// <summary>
    /// Gets or sets the related HALM type model.
    /// </summary>
    [Required]
    public CTTHALMTypeModel HALMType { get; set; }

    /// <summary>
    /// Gets or sets the related HALM type identifier.
    /// </summary>
    public uint HALMTypeId { get; set; }

    /// <summary>
    /// Gets or sets the related ReqIF type model.
    /// </summary>
    [Required]
    public CTTReqIFTypeModel ReqIFType { get; set; }

    /// <summary>
    /// Gets or sets the related ReqIF type identifier.
    /// </summary>
    public string? ReqIFTypeId { get; set; }

    /// <summary>
    /// Gets or sets the related import mapping model.
    /// </summary>
    [Required]
    public CTTImportMappingModel ImportMapping { get; set; }

    /// <summary>
    /// Gets or sets the related import mapping identifier.
    /// </summary>
    public uint ImportMappingId { get; set; }

    /// <summary>
    /// Gets or sets the value that indicates whether this mapping contains an enum-field mapping.
    /// </summary>
    public bool IsEnumFieldMapping { get; set; }

    /// <summary>
    /// Gets or sets the value that indicates whether unmapped enum values are allowed to be auto-mapped during import.
    /// </summary>
    public bool IsEnumFieldAutoMapped { get; set; }

    /// <summary>
    /// Creates a persistent type mapping from a runtime ReqIF type mapping.
    /// </summary>
    /// <param name="dbContext">Database context used to resolve or create related entities.</param>
    /// <param name="projectUUID">UUID of the target HALM project.</param>
    /// <param name="importTypeMappingModel">Import mapping that owns the type mapping.</param>
    /// <param name="typeMapping">Runtime type mapping.</param>
    public static async Task<CTTTypeMappingModel> CreateCTTTypeMappingModelAsync( CTTReqIFDbContext dbContext, string projectUUID, CTTImportMappingModel importTypeMappingModel, ITTReqIFTypeMapping typeMapping )
    {
        var halmTypeModel = await dbContext.GetOrCreateHALMTypeAsync( projectUUID, typeMapping.PELROBEXTypeIdentifier );
        var reqIFTypeModel = await dbContext.GetOrCreateReqIFTypeAsync( typeMapping.ReqIFType );

        var resultModel = new CTTTypeMappingModel( importTypeMappingModel, halmTypeModel, reqIFTypeModel );

        // Side effect: the field mappings are added straight to the owning import mapping, not to
        // this type mapping, and this happens before the caller adds the returned model.
        await importTypeMappingModel.CreateAndAddMappingModelsBasedOnFieldMappingsAsync( dbContext, projectUUID, typeMapping.FieldMappingLookup.FieldMappings );

        return resultModel;
    }

    /// <summary>
    /// Creates a persistent type mapping directly from a ReqIF field mapping.
    /// </summary>
    /// <param name="dbContext">Database context used to resolve or create related entities.</param>
    /// <param name="projectUUID">UUID of the target HALM project.</param>
    /// <param name="importTypeMappingModel">Import mapping that owns the type mapping.</param>
    /// <param name="fieldMapping">Runtime field mapping.</param>
    public static async Task<CTTTypeMappingModel> CreateCTTTypeMappingModelAsync( CTTReqIFDbContext dbContext, string projectUUID, CTTImportMappingModel importTypeMappingModel, CTTReqIFFieldMapping fieldMapping )
    {
        var halmTypeModel = await dbContext.GetOrCreateHALMTypeAsync( projectUUID, fieldMapping.PELROBEXFieldIdentifier );
        var reqIFTypeModel = await dbContext.GetOrCreateReqIFTypeAsync( fieldMapping.ReqIFAttribute );

        // No field mappings are expanded here, unlike the type overload, so field entries do not
        // recurse.
        return new CTTTypeMappingModel( importTypeMappingModel, halmTypeModel, reqIFTypeModel );
    }


    /// <summary>
    /// Sets the ReqIF type foreign key for this mapping model.
    /// </summary>
    /// <param name="reqIFTypeModel">Resolved ReqIF type model.</param>
    public void SetForeignKeyForReqIFTypeModel( CTTReqIFTypeModel reqIFTypeModel )
    {
        // Sets only the key, for when the navigation is not attached.
        ReqIFTypeId = reqIFTypeModel.Id;
    }
}
