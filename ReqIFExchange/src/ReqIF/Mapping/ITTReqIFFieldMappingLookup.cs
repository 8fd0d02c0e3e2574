namespace ReqIFExchange.ReqIF.Mapping;

using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Fields;
using ReqIFExchange.ReqIF.Types;
using System.Collections.Generic;

/// <summary>
/// Class: ITTReqIFFieldMappingLookup
/// Define the interface for the Field Mapping Lookup.
/// </summary>
public interface ITTReqIFFieldMappingLookup
{
    /// <summary>
    /// Get a list of all known (read-only) Field Mappings.
    /// </summary>
	IReadOnlyList<CTTReqIFFieldMapping> FieldMappings { get; }

    /// <summary>
    /// Get the TableID of the PELROBEX table being mapped to.
    /// </summary>
    TableID PELROBEXFieldType { get; }

    /// <summary>
    /// Get the field mapping for the specified (simple) PELROBEXField (useful when creating a new SDOInstance for a ReqIF object)
    /// </summary>
    /// <param name="fieldDefinition">the (SDO) PELROBEX FieldDefiniton to look up mapping for</param>
    /// <returns>the field mapping or null if the PELROBEXField has no mapping specified</returns>
    CTTReqIFFieldMapping GetMappingForPELROBEXField(CTTFieldDefinition fieldDefinition);

    /// <summary>
    /// Get the field mapping for the specified (simple) ReqIF AttributeDefinition (useful when creating a new SDOInstance for a ReqIF object)
    /// </summary>
    /// <param name="attributeDefinition">the (simple only) ReqIF AttributeDefiniton to look up mapping for</param>
    /// <returns>the field mapping or null if the AttributeDefinition has no mapping specified</returns>
    CTTReqIFFieldMapping GetMappingForReqIFAttribute(CTTReqIFAttributeDefinition attributeDefinition);

    /// <summary>
    /// Get the field mapping for a field mapping whose ReqIF AttributeDefinition identifier (useful when creating a new SDOInstance for a ReqIF object)
    /// </summary>
    /// <param name="id">the id of the ReqIF ArrtibuteDefinition to look up mapping for</param>
    /// <returns>the field mapping whose ReqIF AttributeDefinition identifier that matches the specified one, or null if none match</returns>
    CTTReqIFFieldMapping GetMappingForReqIFDefinitionID(string id);

    /// <summary>
    /// Add the specified field mapping to this type (for field mappings created later after the pre-mapping has been finalized)
    /// </summary>
    /// <param name="fieldMapping">the field mapping to add</param>            
    void AddFieldMapping(CTTReqIFFieldMapping fieldMapping);

    /// <summary>
    /// Add the specified field mapping to this type (for field mappings created later after the pre-mapping has been finalized).
    /// This interfce only supports adding simple mapping (not advanced mapping) since it is using the simple format.
    /// </summary>
    /// <param name="reqIFAttribute">the ReqIFAttibuteDefinition</param>
    /// <param name="pelrobexField">the mapped-to PELROBEXField definition</param>
    /// <param name="mappingText">the mapping text for the new field</param>
    /// <param name="defaultMapping">the default mapping, if any</param>
    /// <returns>the new field mapping</returns>
    CTTReqIFFieldMapping AddNewFieldMapping(CTTReqIFAttributeDefinition reqIFAttribute, CTTFieldDefinition? pelrobexField, string mappingText, ITTPreMappingField? defaultMapping = null);

} // interface ITTReqIFFieldMappingLookup
