using System.ComponentModel.DataAnnotations;

namespace ReqIFExchange.Database.Models.HALM;

/// <summary>
/// Persistent model of a HALM record.
/// </summary>
public class CTTHALMDataModel
{
    /// <summary>
    /// Gets or sets the collection of document nodes associated with this HALM data row.
    /// </summary>
    public List<CTTHALMDocumentNodeModel> DocumentNodes { get; set; } = new List<CTTHALMDocumentNodeModel>();

    /// <summary>
    /// Initializes an empty instance for deserialization and ORM usage.
    /// </summary>
    public CTTHALMDataModel()
    {
    }

    /// <summary>
    /// Initializes a new instance with the specified HALM type and record identifier.
    /// </summary>
    /// <param name="typeModel">HALM type model.</param>
    /// <param name="recordID">HALM record identifier.</param>
    public CTTHALMDataModel( CTTHALMTypeModel typeModel, PELROBEXDotNetCore.Constants.RecordID recordID )
    {
        HALMTypeId = typeModel.Id;
        RecordID = (uint)recordID;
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
    /// Gets or sets the HALM record identifier.
    /// </summary>
    public uint RecordID { get; set; }
}
