namespace ReqIFExchange.ReqIF.Mapping.YAML;

using System.Collections.Generic;

/// <summary>
/// YAML mapping configuration for Attribute Definitions.
/// </summary>
public interface ITTAttributeDefinition
{
    /// <summary>
    /// The ReqIF attribute name.
    /// </summary>
    string reqifName { get; set; }

    /// <summary>
    /// The ReqIF attribute description.
    /// </summary>
    string reqifDescription { get; set; }

    /// <summary>
    /// The ReqIF attribute ID.
    /// </summary>
    string reqifID { get; set; }

    /// <summary>
    /// The ReqIF attribute type.
    /// </summary>
    string reqifType { get; set; }

    /// <summary>
    /// The mapped PELROBEX field.
    /// </summary>
    CTTALMField? HALMMapping { get; set; }

    /// <summary>
    /// The list of menu item mappings.
    /// </summary>
    List<CTTAttributeDefinitionEnumValue> menuItemMapping { get; }

} // interface ITTAttributeDefinition
