/*
 * Pairs a ReqIF SpecObjectType with a server item type identifier and holds its attribute-level
 * field mappings, which are bound to the Requirements table so the loader resolves fields there.
 * CreateSerializationData works in the opposite direction to the loader, turning the mapping back
 * into a CTTSpecObjectType for YAML output.
 */
namespace ReqIFExchange.ReqIF.Mapping
{
    using System;
    using System.Collections.Generic;

    using PELROBEXDotNetCore;
    using PELROBEXDotNetCore.Fields;

    using ReqIFExchange.ReqIF.Mapping.YAML;
    using ReqIFExchange.ReqIF.Types;

    using CTTTypeIdentifier = PELROBEXDotNetCore.CTTTypeIdentifier;

    /// <summary>
    /// A <c>CTTReqIFRequirementTypeMapping</c> object associates a ReqIF <c>SpecObjectType</c> with a HALM item type.
    /// It also includes field-level mappings.
    /// </summary>
    public class CTTReqIFRequirementTypeMapping : CTTReqIFTypeMapping<CTTTypeIdentifier>
    {
        public override ITTReqIFFieldMappingLookup FieldMappingLookup { get; } = new CTTReqIFFieldMappingLookup(TableID.Requirements);

        public CTTReqIFRequirementTypeMapping(CTTReqIFSpecObjectType reqIFtype, CTTTypeIdentifier? pelrobexType, string mappingText = null)
            : base(reqIFtype, pelrobexType, mappingText) { }

        /// <summary>
        /// Hides the base property to expose it as a SpecObjectType; the as cast makes a base value
        /// of any other type read as null.
        /// </summary>
        public new CTTReqIFSpecObjectType ReqIFType
        {
            get { return base.ReqIFType as CTTReqIFSpecObjectType; }
            set { base.ReqIFType = value; }
        }

        public override CTTTypeIdentifier PELROBEXTypeIdentifier => this.PELROBEXType;

        public CTTSpecObjectType CreateSerializationData()
        {
            CTTSpecObjectType serializationData = new CTTSpecObjectType();
            serializationData.reqifDescription = this.ReqIFType.Description;
            serializationData.reqifName = this.ReqIFType.LongName;
            serializationData.reqifID = this.ReqIFType.ID;
            // With a type, the item type name is written into the default HALMMapping instance;
            // without one, a fresh CTTALMType gives an empty itemType, which the loader reads back
            // as unmapped.
            if (this.PELROBEXType != null)
            {
                serializationData.HALMMapping.itemType = this.PELROBEXType.TypeDisplayName;
            }
            else
            {
                serializationData.HALMMapping = new CTTALMType();
            }

            serializationData.fieldTypes = new List<CTTAttributeDefinition>();
            foreach (CTTReqIFFieldMapping fieldMapping in this.FieldMappingLookup.FieldMappings)
            {
                // Each field mapping must serialize to a CTTAttributeDefinition; anything else
                // throws.
                serializationData.fieldTypes.Add(fieldMapping.GetSerializationData() as CTTAttributeDefinition ?? throw new InvalidCastException("Must be CTTAttributeDefinition."));
            }
            return serializationData;
        }
    }
}
