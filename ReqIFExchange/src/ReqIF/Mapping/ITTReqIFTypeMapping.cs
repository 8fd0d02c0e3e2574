namespace ReqIFExchange.ReqIF.Mapping;

using PELROBEXDotNetCore;
using ReqIFExchange.ReqIF.Types;
using System;

/// <summary>
/// Class: ITTReqIFTypeMapping
/// Define the interface for the ReqIF Type Mapping.
/// </summary>
public interface ITTReqIFTypeMapping
{
    /// <summary>
    /// Get/set the ReqIF Type being mapped from
    /// </summary>
    CTTReqIFObject ReqIFType { get; set; }

    /// <summary>
    /// Get the name of the PELROBEX type being mapped to
    /// </summary>
    CTTTypeIdentifier PELROBEXTypeIdentifier { get; }

    /// <summary>
    /// Get the TableID being mapped from
    /// </summary>
    TableID PELROBEXFieldType { get; }

    /// <summary>
    /// Check whether or not this ReqIF object is mapped to PELROBEX
    /// </summary>
    /// <returns>
    /// Whether or not this is mapped to PELROBEX 
    /// </returns>
    bool IsMappedToPELROBEX();

    /// <summary>
    /// Check whether or not this ReqIF object is mapped to a valid PELROBEX object
    /// </summary>
    /// <returns>
    /// Whether or not this is appropriately mapped to PELROBEX, in other words:
    /// 1. Mapped to PELROBEX type, and
    /// 2. All mapped-to PELROBEX fields (if being treated as part of the mapping) exist for that PELROBEX type.
    /// </returns>
    bool IsMappedToValidPELROBEX();
    
    /// <summary>
    /// Get the complete log associated with mapping the type.
    /// </summary>
    CTTReqIFLog TypeMappingLog { get; }

    /// <summary>
    /// Provide access to the mapping text provided (used, often, in error situations).
    /// </summary>
	string ProvidedMappingText { get; }

    /// <summary>
    /// Get the lookup used to map to PELROBEX fields.
    /// </summary>
    public ITTReqIFFieldMappingLookup FieldMappingLookup { get; }

} // interface ITTReqIFTypeMapping
