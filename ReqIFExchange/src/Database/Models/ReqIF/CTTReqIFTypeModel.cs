using System.ComponentModel.DataAnnotations;

using ReqIFExchange.ReqIF;

namespace ReqIFExchange.Database.Models.ReqIF;

/// <summary>
/// Persistent data model for a ReqIF type definition.
/// </summary>
public class CTTReqIFTypeModel
{
    /// <summary>
    /// Initializes an empty type model for serialization and ORM usage.
    /// </summary>
    public CTTReqIFTypeModel()
    {
    }

    /// <summary>
    /// Initializes a new instance from a parsed ReqIF identifier.
    /// </summary>
    /// <param name="reqIFIdentifier">The ReqIF identifier parsed from a ReqIF type identifier.</param>
    public CTTReqIFTypeModel( CTTReqIFIdentifier reqIFIdentifier )
    {
        // Only the parsed ReqIF id is kept and serves as the key, so every mapping naming this
        // identifier shares one row.
        Id = reqIFIdentifier.ReqIFID;
    }

    /// <summary>
    /// Gets or sets the ReqIF identifier that serves as the primary key.
    /// </summary>
    [Key]
    public string Id { get; set; }
}
