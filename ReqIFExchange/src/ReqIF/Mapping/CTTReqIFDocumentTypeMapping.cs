/*
 * Maps one ReqIF specification type onto the requirement-documents table and serializes that
 * mapping. The protected constructor leaves CreateDocumentTypeMapping as the public way to build
 * one. Field mappings go into a lookup bound to the same table. GetSerializationData walks that
 * lookup in order into a YAML specification type, and GetMenuItemSerializationData gives the short
 * name-and-ID form.
 */
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Constants;
using PELROBEXDotNetCore.Fields;
using BelveNor;
using ReqIFExchange.ReqIF.Mapping.YAML;
using ReqIFExchange.ReqIF.Types;

namespace ReqIFExchange.ReqIF.Mapping
{
    public class CTTReqIFDocumentTypeMapping : CTTReqIFTypeMapping<CTTTypeIdentifier>
    {
        /// <summary>
        /// Narrows the base ReqIFType with a cast, so a base value of any other type reads as null
        /// here rather than throwing.
        /// </summary>
        public new CTTReqIFSpecificationType? ReqIFType
        {
            get => base.ReqIFType as CTTReqIFSpecificationType;
            set => base.ReqIFType = value;
        }
        /// <summary>
        /// Each instance owns its own lookup bound to the requirement-documents table, so field
        /// mappings are kept per document type.
        /// </summary>
        public override ITTReqIFFieldMappingLookup FieldMappingLookup { get; } = new CTTReqIFFieldMappingLookup(TableID.RequirementDocuments);

        protected CTTReqIFDocumentTypeMapping(CTTReqIFSpecificationType reqIFType, CTTTypeIdentifier pelrobexType) : base(reqIFType, pelrobexType, string.Empty)
        {}

        public override CTTTypeIdentifier PELROBEXTypeIdentifier => PELROBEXType;


        public static CTTReqIFDocumentTypeMapping CreateDocumentTypeMapping(CTTReqIFSpecificationType reqIFType, ITTFieldLabelLookup fieldLabelLookup)
        {
            // The identifier pairs the documents table with default(RecordID) and the documents
            // label taken from the label lookup.
            CTTTypeIdentifier id = new(TableID.RequirementDocuments, default(RecordID), fieldLabelLookup.RequirementDocuments_UP);
            return new CTTReqIFDocumentTypeMapping(reqIFType, id);
        }

        public CTTSpecificationType GetSerializationData()
        {
            // ReqIFType must hold a specification type here; the null-forgiving access throws if
            // it reads as null.
            CTTSpecificationType serializationData = new()
            {
                reqifID = ReqIFType!.ID,
                reqifName = ReqIFType.LongName,
                reqifDescription = ReqIFType.Description,
                fieldTypes = new List<CTTAttributeDefinition>(),
            };

            foreach (var mapping in FieldMappingLookup.FieldMappings)
            {
                var attributeDefinition = mapping.GetSerializationData() as CTTAttributeDefinition;
                // A mapping whose data is not a CTTAttributeDefinition aborts the whole
                // serialization with InvalidCastException instead of being skipped.
                serializationData.fieldTypes.Add(attributeDefinition ?? throw new InvalidCastException("Field type mapping must be a YAML.CTTAttributeDefinition type object."));
            }
            return serializationData;
        }

        public CTTAttributeDefinitionEnumValue GetMenuItemSerializationData()
        {
            return new CTTAttributeDefinitionEnumValue()
            {
                reqifName = ReqIFType!.Identifier.DisplayText,
                reqifID = ReqIFType.ID
            };
        }
    }
}
