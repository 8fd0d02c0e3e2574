using System.ComponentModel.DataAnnotations;

namespace ReqIFExchange.Database.Models.ReqIF;

/// <summary>
/// Persistent data model for a ReqIF specification object.
/// </summary>
public class CTTReqIFDataModel
{
    /// <summary>
    /// Initializes an empty data model instance for serialization and ORM usage.
    /// </summary>
    public CTTReqIFDataModel()
    {
    }

    /// <summary>
    /// Initializes a new instance linked to a specific ReqIF type.
    /// </summary>
    /// <param name="typeModel">The related ReqIF type model.</param>
    /// <param name="reqIFIdentifier">The ReqIF object identifier.</param>
    public CTTReqIFDataModel( CTTReqIFTypeModel typeModel, string reqIFIdentifier )
    {
        // The ReqIF identifier itself is the primary key, so one object identifier maps to exactly
        // one row.
        Id = reqIFIdentifier;
        // Only the key is set; the navigation stays null until the context loads or attaches it.
        ReqIFTypeId = typeModel.Id;
    }

    /// <summary>
    /// Gets or sets the ReqIF identifier that serves as the primary key.
    /// </summary>
    [Key]
    public string Id { get; set; }

    /// <summary>
    /// Gets or sets the related ReqIF type model.
    /// </summary>
    [Required]
    public CTTReqIFTypeModel ReqIFType { get; set; }

    /// <summary>
    /// Gets or sets the related ReqIF type identifier.
    /// </summary>
    public string? ReqIFTypeId { get; set; }
}
