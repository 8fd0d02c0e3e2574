using System.ComponentModel.DataAnnotations;

using ReqIFExchange.Database.Models.HALM;
using ReqIFExchange.Database.Models.ReqIF;

namespace ReqIFExchange.Database.Models.Mapping;

/// <summary>
/// Persistent model for matching HALM menu items to ReqIF values for a specific type.
/// </summary>
public class CTTEnumMappingModel
{
    /// <summary>
    /// Gets or sets the primary key.
    /// </summary>
    [Key]
    public uint Id { get; set; }

    /// <summary>
    /// Gets or sets the related HALM menu item.
    /// </summary>
    [Required]
    public CTTHALMMenuItemModel HALMMenuItem { get; set; }

    /// <summary>
    /// Gets or sets the related HALM menu item identifier.
    /// </summary>
    public uint HALMMenuItemId { get; set; }

    /// <summary>
    /// Gets or sets the related ReqIF type.
    /// </summary>
    [Required]
    public CTTReqIFTypeModel ReqIFType { get; set; }

    /// <summary>
    /// Gets or sets the related ReqIF type identifier.
    /// </summary>
    public string? ReqIFTypeId { get; set; }

    /// <summary>
    /// Gets or sets the related type mapping.
    /// </summary>
    public CTTTypeMappingModel TypeMapping { get; set; }

    /// <summary>
    /// Gets or sets the related type mapping identifier.
    /// </summary>
    public uint TypeMappingId { get; set; }
}
