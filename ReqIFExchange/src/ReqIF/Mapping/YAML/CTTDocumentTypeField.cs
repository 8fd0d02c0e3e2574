namespace ReqIFExchange.ReqIF.Mapping.YAML
{
    using System;
    using System.Collections.Generic;


    using YamlDotNet.Serialization;

    /// <summary>
    /// The <c>CTTDocumentTypeField</c> class serializes the document type field 
    /// and defines values for document types (which are ReqIF specification types).
    /// </summary>
    /// <remarks>
    /// The document type field is surfaced through the <c>HALMMapping</c> field defined in YamlDotNet.  It is defined and accessible
    /// here through the emulator properties with <c>YamlIgnore</c> attributes to prevent duplication in the data.
    /// </remarks>
    public class CTTDocumentTypeField : ITTAttributeDefinition
    {
        protected const int OrderDocTypeMappingDocumentType = 1;
        protected const int OrderDocTypeMappingCreateUnmapped = 2;
        protected const int OrderDocTypeMappingMenuItemMapping = 3;

        [CTTOrder(OrderDocTypeMappingDocumentType)]
        public string documentTypeField
        {
            // This forwards to HALMMapping, which YAML ignores, so the field code is written only
            // once, under this key.
            get => this.HALMMapping.fieldCode;
            set => this.HALMMapping.fieldCode = value;
        }

        [CTTOrder(OrderDocTypeMappingCreateUnmapped)]
        public bool createOrMapUnmappedMenuItems
        {
            // An unset value reads as false, and the YAML always writes it out explicitly.
            get => this.HALMMapping.createOrMapUnmappedMenuItems.GetValueOrDefault();
            set => this.HALMMapping.createOrMapUnmappedMenuItems = value;
        }

        // Emulatation properties for ITTAttributeDefinition
        [YamlIgnore]
        public string reqifName { get { return "Document Type Field"; } set { } }

        [YamlIgnore]
        public string? reqifDescription { get { return null; } set { } }

        [YamlIgnore]
        public string reqifID { get { return "DocumentTypeField"; } set { } }

        /// <summary>
        /// Ignored by YAML so that serialization never calls this getter; any other caller will get
        /// an exception.
        /// </summary>
        [YamlIgnore]
        public string reqifType { get { throw new NotSupportedException(); } set { } }

        /// <summary>
        /// Each entry's reqifID is matched against specification type IDs, since those are the
        /// enumeration values of this field.
        /// </summary>
        [CTTOrder(OrderDocTypeMappingMenuItemMapping)]
        public List<CTTAttributeDefinitionEnumValue> menuItemMapping { get; set; } = new List<CTTAttributeDefinitionEnumValue>();

        /// <summary>
        /// We cannot directly serialize an instance of <c>CTTReqIFDocumentTypeFieldMapping</c> because it's not possible to
        /// define its full attributes or the document types at the point at which serialization occurs. If this were 
        /// possible, then here we could add statements that looped through the document types and just return 
        /// CTTSpecificationType.GetSerializationData() as ITTAttributeDefinition
        /// </summary>
        [YamlIgnore]
        public CTTALMField HALMMapping { get; set; } = new CTTALMField();
    }
}
