using PELROBEXDotNetCore;

using ReqIFExchange.Database.Models.HALM;
using ReqIFExchange.Database.Models.ReqIF;

namespace ReqIFExchange.Database.Models;

/// <summary>
/// Caches data models for a scoped import or export run.
/// </summary>
public class CTTDataModelsCache
{
    /// <summary>
    /// Used only to resolve or create type models that are not cached yet.
    /// </summary>
    private readonly CTTReqIFDbContext dbContext;

    /// <summary>
    /// Keyed by type model id and record id, so equal record ids under different types stay
    /// separate.
    /// </summary>
    private readonly Dictionary<(uint, PELROBEXDotNetCore.Constants.RecordID), CTTHALMDataModel> halmDataCache = new();
    /// <summary>
    /// Keyed by project and type identifier, so the same type identifier in two projects resolves
    /// to different type models.
    /// </summary>
    private readonly Dictionary<(string, CTTTypeIdentifier), CTTHALMTypeModel> halmTypeCache = new();

    /// <summary>
    /// Initializes a new cache backed by the supplied database context.
    /// </summary>
    /// <param name="dbContext">The database context used to materialize missing data models.</param>
    public CTTDataModelsCache( CTTReqIFDbContext dbContext )
    {
        this.dbContext = dbContext;
    }

    /// <summary>
    /// Gets or creates a cached HALM data model for a known HALM type model.
    /// </summary>
    /// <param name="halmTypeModel">The HALM type model that owns the data.</param>
    /// <param name="halmDataId">The HALM record identifier.</param>
    /// <returns>A task that resolves to the cached or newly created HALM data model.</returns>
    public Task<CTTHALMDataModel> GetNewHALMDataModelAsync( CTTHALMTypeModel halmTypeModel, PELROBEXDotNetCore.Constants.RecordID halmDataId )
    {
        var dataKey = (halmTypeModel.Id, halmDataId);
        // A new data model is created only on a miss and is not looked up in the database, so it
        // is new for this run.
        if ( !halmDataCache.TryGetValue( dataKey, out var halmDataModel ) )
        {
            halmDataModel = new CTTHALMDataModel( halmTypeModel, halmDataId );
            halmDataCache.Add( dataKey, halmDataModel );
        }
        // Runs synchronously; the Task wrapper only matches the async overload.
        return Task.FromResult( halmDataModel );
    }

    /// <summary>
    /// Gets or creates a cached HALM data model by resolving its HALM type from the item identifier.
    /// </summary>
    /// <param name="projectID">The HALM project identifier.</param>
    /// <param name="itemIdentifier">The item identifier that combines a type identifier and record identifier.</param>
    /// <returns>A task that resolves to the cached or newly created HALM data model.</returns>
    public async Task<CTTHALMDataModel> GetNewHALMDataModelAsync( string projectID, CTTItemIdentifier itemIdentifier )
    {
        var typeKey = (projectID, itemIdentifier.TypeIdentifier);
        if ( !halmTypeCache.TryGetValue( typeKey, out var halmTypeModel ) )
        {
            // Awaited before the entry is added; the cache is not meant for concurrent callers on
            // one instance.
            halmTypeModel = await dbContext.GetOrCreateHALMTypeAsync( projectID, itemIdentifier.TypeIdentifier );
            halmTypeCache.Add( typeKey, halmTypeModel );
        }
        return await GetNewHALMDataModelAsync( halmTypeModel, itemIdentifier.RecordID );
    }
}
