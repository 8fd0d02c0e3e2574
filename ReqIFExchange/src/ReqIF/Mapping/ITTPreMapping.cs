namespace ReqIFExchange.ReqIF.Mapping;

using PELROBEXDotNetCore;
using ReqIFExchange.ReqIF.Types;

/// <summary>
/// Class: ITTPreMappingType
/// A marker interface used to provide a single type for holding all types of pre-mapping types.
/// </summary>
public interface ITTPreMappingType
{
    /// <summary>
    /// Get the type identifier that this pre-mapping identifies.
    /// </summary>
    CTTTypeIdentifier TypeIdentifier { get; } 
}

/// <summary>
/// Class: ITTPreMappingLookup
/// Define the interface for the pre-mapping lookup.
/// </summary>
public interface ITTPreMappingLookup
{
    /// <summary>
    /// The UUID of the project being mapped to.
    /// </summary>
    string ProjectUUID { get; } 

    /// <summary>
    /// The (optional) mapping ID: for specifying which mapping config to be used when multiple mapping configs exist for the same project.
    /// </summary>
    uint? MappingID { get; }

    /// <summary>
    /// Get the type mapping for the specified simple SpecObjectType (useful when importing a ReqIF file)
    /// </summary>
    /// <param name="specObjectType">the type to look up the mapping for</param>
    /// <returns>the type mapping or null if the specified type has no mapping</returns>
    ITTPreMappingType? GetTypeMapping(CTTReqIFSpecObjectType specObjectType);

    /// <summary>
    /// Get the type mapping for the specified simple SpecRelationType (useful when importing a ReqIF file)
    /// </summary>
    /// <param name="specRelationType">the type to look up the mapping for</param>
    /// <returns>the type mapping or null if the specified type has no mapping</returns>
    ITTPreMappingType? GetTypeMapping(CTTReqIFSpecRelationType specRelationType);

    /// <summary>
    /// Get the type mapping for the Document.
    /// </summary>
    /// <returns>the type mapping or null if the specified type has no mapping</returns>
    ITTPreMappingField? GetDocumentTypeFieldMapping();

    /// <summary>
    /// Get the pre-defined mapping for a simple AttributeDefinition within a simple SpecObjectType (useful when importing a ReqIF file)
    /// </summary>
    /// <param name="specType">the simple SpecObjectTYpe containing the attribute</param>
    /// <param name="attributeDefinition">the simple AttributeDefinition to look up mapping for</param>
    /// <returns>the field mapping or null if the attribute has no mapping specified</returns>
    ITTPreMappingField? GetFieldMapping(CTTReqIFSpecType specType, CTTReqIFAttributeDefinition attributeDefinition);

    /// <summary>
    /// Get the pre-defined mapping for a simple AttributeDefinition within a simple SpecificationType (useful when importing a ReqIF file)
    /// </summary>
    /// <param name="specificationType">the simple SpecificationType containing the attribute</param>
    /// <param name="attributeDefinition">the simple AttributeDefinition to look up mapping for</param>
    /// <returns>the field mapping or null if the attribute has no mapping specified</returns>
    ITTPreMappingField? GetFieldMapping(CTTReqIFSpecificationType specificationType, CTTReqIFAttributeDefinition attributeDefinition);

    /// <summary>
    /// Get the pre-defined mapping for a simple AttributeDefinition within a simple SpecObjectType (useful when importing a ReqIF file)
    /// </summary>
    /// <param name="specObjectType">the simple SpecObjectTYpe containing the attribute</param>
    /// <param name="attributeDefinition">the simple AttributeDefinition to look up mapping for</param>
    /// <returns>the field mapping or null if the attribute has no mapping specified</returns>
    ITTPreMappingField? GetFieldMapping(CTTReqIFSpecObjectType specObjectType, CTTReqIFAttributeDefinition attributeDefinition);

    /// <summary>
    /// Get the pre-defined mapping for a simple AttributeDefinition within a simple SpecRelationType (useful when importing a ReqIF file)
    /// </summary>
    /// <param name="specRelationType">the simple SpecRelationType containing the attribute</param>
    /// <param name="attributeDefinition">the simple AttributeDefinition to look up mapping for</param>
    /// <returns>the field mapping or null if the attribute has no mapping specified</returns>
    ITTPreMappingField? GetFieldMapping(CTTReqIFSpecRelationType specRelationType, CTTReqIFAttributeDefinition attributeDefinition);

} // interface ITTPreMappingLookup
