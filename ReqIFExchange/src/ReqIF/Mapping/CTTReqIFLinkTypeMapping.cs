/*
 * Pairs a ReqIF relation type with a peer link definition and turns that pairing, along with each
 * field mapping of the relation's attributes, into one YAML relation-type record. The relation's
 * attribute mappings are kept in their own lookup, tied to the link-fields table.
 */
using System;
using System.Collections.Generic;
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Links;
using ReqIFExchange.ReqIF.Mapping.YAML;
using ReqIFExchange.ReqIF.Types;

namespace ReqIFExchange.ReqIF.Mapping
{
    /// <summary>
    /// Maps a ReqIF relation type to an PELROBEX peer link definition, along with the link's own
    /// attributes.
    /// </summary>
    public class CTTReqIFLinkTypeMapping : CTTReqIFTypeMapping<CTTPeerLinkDefinition>
    {
        public CTTReqIFLinkTypeMapping(CTTReqIFSpecRelationType reqIFType, CTTPeerLinkDefinition pelrobexType, string mappingText)
            : base(reqIFType, pelrobexType, mappingText)
        {
        }

        /// <summary>
        /// Narrows the base type to a relation type. The setter still accepts any value the base
        /// accepts.
        /// </summary>
        public new CTTReqIFSpecRelationType ReqIFType
        {
            get
            {
                // The `as` cast yields null if the base holds some other spec type. It does not
                // throw.
                return base.ReqIFType as CTTReqIFSpecRelationType;
            }
            set
            {
                base.ReqIFType = value;
            }
        }

        /// <summary>
        /// Null when no link definition is mapped.
        /// </summary>
        public override CTTTypeIdentifier PELROBEXTypeIdentifier => this.PELROBEXType?.Identifier;

        public CTTSpecRelationType GetSerializationData()
        {
            var relationType = new CTTSpecRelationType()
            {
                reqifDescription = this.ReqIFType.Description,
                reqifName = this.ReqIFType.LongName,
                reqifID = this.ReqIFType.ID,
                fieldTypes = new List<CTTAttributeDefinition>()
            };

            // With no link definition mapped, an empty string is written instead of a null entry.
            relationType.HALMMapping.linkDefinition = this.PELROBEXTypeIdentifier?.TypeDisplayName ?? String.Empty;
            foreach (var fieldMapping in this.FieldMappingLookup.FieldMappings)
            {
                // Every field mapping must produce a CTTAttributeDefinition. A null result or any
                // other implementation throws and aborts the whole serialization.
                relationType.fieldTypes.Add(
                    (fieldMapping.GetSerializationData() as CTTAttributeDefinition) ??
                    throw new InvalidCastException("Must be CTTAttributeDefinition."));
            }

            return relationType;
        }

        /// <summary>
        /// Created once per instance, so attribute mappings added after construction stay with this
        /// link mapping.
        /// </summary>
        public override ITTReqIFFieldMappingLookup FieldMappingLookup { get; } = new CTTReqIFFieldMappingLookup(TableID.ReqIFLinkFields);
    }
}
