using System.Collections.Generic;
using YamlDotNet.Serialization;

namespace ReqIFExchange.ReqIF.Mapping.YAML
{
    /// <summary>
    /// The top level of a mapping file. Properties start non-null, but an explicit null in the YAML
    /// can replace them; the loader guards against that only for documentInfo and the lists, not
    /// for mappingConfiguration.
    /// </summary>
    public class CTTRoot
    {
        /// <summary>
        /// These numbers set the key order when the file is written: configuration, then documents,
        /// then object types, then links.
        /// </summary>
        protected const int OrderRootMappingConfiguration = 1;
        protected const int OrderRootDocumentInfo = 2;
        protected const int OrderRootObjectTypes = 3;
        protected const int OrderRootLinkTypes = 4;


        /// <summary>
        /// Corresponds to YAML Attribute <c>Mapping Configuration</c>.  This has a single field named <c>mapping description</c> that defines
        /// the description of the mapping as shown the the HELM Attribute <c>MappingDescription</c>.
        /// </summary>
        [CTTOrder(OrderRootMappingConfiguration)]
        public CTTReqIFYAMLMappingConfigurationInfo mappingConfiguration { get; set; } = new CTTReqIFYAMLMappingConfigurationInfo();

        [CTTOrder(OrderRootDocumentInfo)]
        public CTTDocumentInfo documentInfo { get; set; } = new CTTDocumentInfo();

        /// <summary>
        /// A list of object types (<c>SpecObjectTypes</c>) which this importer supports.  These will get associated 
        /// with corresponding HALM types.
        /// </summary>
        [CTTOrder(OrderRootObjectTypes)]
        public List<CTTSpecObjectType> objectTypes { get; set; } = new List<CTTSpecObjectType>();

        /// <summary>
        /// A list of link types (<c>SpecRelationTypes</c>) which this importer supports.  These will get associated 
        /// with corresponding HELM link definitions.
        /// </summary>
        [CTTOrder(OrderRootLinkTypes)]
        public List<CTTSpecRelationType> linkTypes { get; set; } = new List<CTTSpecRelationType>();
    }
}
