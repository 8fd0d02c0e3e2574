using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Links;
using ReqIFExchange.ReqIF.Mapping.YAML;
using ReqIFExchange.ReqIF.Types;
using YamlDotNet.Serialization;

namespace ReqIFExchange.ReqIF.Mapping
{
    /// <summary>
    /// This class maintains the mapping you can generate from a ReqIF file.
    /// </summary>
    public class CTTReqIFMapping
    {
        /// <summary>
        /// The localizable description for the mapping, used for selecting your mapping
        /// somewhere in the UI or something to a degree.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The filename of the original mapping file. This is usually the name of the ReqIF
        /// document it represents, although there's no hard and fast rules for that.
        /// </summary>
        public string OriginalFilename { get; set; }

        /// <summary>
        /// If the underlying data source is a database, this identifies the ID of that record.
        /// </summary>
        public uint? DatabaseMappingID { get; set; }

        /// <summary>
        /// All of the individual ReqIF requirement mappings.
        /// </summary>
        public IReadOnlyList<CTTReqIFRequirementTypeMapping> RequirementTypes => this.requirementMappings;
        /// <summary>
        /// Each kind of mapping is held twice: the list keeps insertion order for saving, and the
        /// dictionary gives lookup by ReqIF ID.
        /// </summary>
        private readonly List<CTTReqIFRequirementTypeMapping> requirementMappings =
            new List<CTTReqIFRequirementTypeMapping>();
        private readonly Dictionary<string, CTTReqIFRequirementTypeMapping> requirementMappingsIndex =
            new Dictionary<string, CTTReqIFRequirementTypeMapping>();

        /// <summary>
        /// The main mapping between the "Document Type" document field and its ReqIF type. This
        /// is special enough to have its own mapping rather than serving as one of the
        /// document mappings below.
        /// </summary>
        public CTTReqIFDocumentTypeFieldMapping DocumentTypeField { get; set; }

        /// <summary>
        /// All of the individual ReqIF document type mappings.
        /// </summary>
        public IReadOnlyList<CTTReqIFDocumentTypeMapping> DocumentTypes => this.documentMappings;
        private readonly List<CTTReqIFDocumentTypeMapping> documentMappings =
            new List<CTTReqIFDocumentTypeMapping>();
        private readonly Dictionary<string, CTTReqIFDocumentTypeMapping> documentMappingsIndex =
            new Dictionary<string, CTTReqIFDocumentTypeMapping>();

        /// <summary>
        /// All of the individual ReqIF link type mappings.
        /// </summary>
        public IReadOnlyList<CTTReqIFLinkTypeMapping> LinkTypes => this.linkTypeMappings;
        private readonly List<CTTReqIFLinkTypeMapping> linkTypeMappings =
            new List<CTTReqIFLinkTypeMapping>();
        private readonly Dictionary<string, CTTReqIFLinkTypeMapping> linkTypeMappingsIndex =
            new Dictionary<string, CTTReqIFLinkTypeMapping>();

    /// <summary>
    /// Add a new <see cref="CTTReqIFRequirementTypeMapping"/> into our list of mappings.
    /// </summary>
    /// <param name="newMapping"></param>
    public void AddMapping(CTTReqIFRequirementTypeMapping newMapping)
        {
            // Dictionary.Add throws on a duplicate ReqIF ID, but only after the list already holds
            // the entry, so the two collections then disagree.
            this.requirementMappings.Add(newMapping);
            this.requirementMappingsIndex.Add(newMapping.ReqIFType.ID, newMapping);
        }

        /// <summary>
        /// Add a new <see cref="CTTReqIFDocumentTypeMapping"/> into our list of mappings.
        /// </summary>
        /// <param name="newMapping"></param>
        public void AddMapping(CTTReqIFDocumentTypeMapping newMapping)
        {
            this.documentMappings.Add(newMapping);
            this.documentMappingsIndex.Add(newMapping.ReqIFType.ID, newMapping);
        }

        /// <summary>
        /// Add a new <see cref="CTTReqIFLinkTypeMapping"/> into our list of mappings.
        /// </summary>
        /// <param name="newMapping"></param>
        public void AddMapping(CTTReqIFLinkTypeMapping newMapping)
        {
            this.linkTypeMappings.Add(newMapping);
            this.linkTypeMappingsIndex.Add(newMapping.ReqIFType.ID, newMapping);
        }

        /// <summary>
        /// Serializes the current <see cref="CTTReqIFMapping"/> as YAML into the given stream.
        /// </summary>
        /// <param name="destination"></param>
        public void WriteYAML(Stream destination)
        {
            var root = this.GatherSerializationData();

            // Null values are left out of the YAML, and the custom type inspector fixes the order
            // in which keys are written.
            var serializer = new SerializerBuilder().ConfigureDefaultValuesHandling(DefaultValuesHandling.OmitNull)
                .WithTypeInspector(x => new CTTOrderedTypeInspector(x))
                .Build();

            // Using StreamWriter prevents the BOM marker that's problematic, using direct streams.
            using (var writer = new StreamWriter(destination))
            {
                serializer.Serialize(writer, root);
            }
        }

        public CTTReqIFRequirementTypeMapping GetMapping(CTTReqIFSpecObjectType specObjectType)
        {
            // Returns null when the type has no mapping; a null argument throws, unlike the link
            // lookup below.
            this.requirementMappingsIndex.TryGetValue(specObjectType.ID, out CTTReqIFRequirementTypeMapping mapping);
            return mapping;
        }

        public CTTReqIFDocumentTypeMapping GetMapping(CTTReqIFSpecificationType specificationType)
        {
            this.documentMappingsIndex.TryGetValue(specificationType.ID, out CTTReqIFDocumentTypeMapping mapping);
            return mapping;
        }

        public CTTReqIFLinkTypeMapping GetMapping(CTTReqIFSpecRelationType specRelationType)
        {
            CTTReqIFLinkTypeMapping retVal = null;
            // A null relation type gives null rather than throwing.
            if (specRelationType != null)
            {
                this.linkTypeMappingsIndex.TryGetValue(specRelationType.ID, out retVal);
            }
            return retVal;
        }

        private CTTRoot GatherSerializationData()
        {
            var retVal = new CTTRoot();
            retVal.mappingConfiguration.description = this.Description;
            retVal.objectTypes = new List<CTTSpecObjectType>();
            foreach (var requirementMapping in this.requirementMappings)
            {
                retVal.objectTypes.Add(requirementMapping.CreateSerializationData());
            }

            retVal.documentInfo.documentTypes = new List<CTTSpecificationType>();
            foreach (var documentMapping in this.documentMappings)
            {
                retVal.documentInfo.documentTypes.Add(documentMapping.GetSerializationData());
            }

            // DocumentTypeField must be set before saving, and it must serialize as a
            // CTTDocumentTypeField or the cast throws.
            retVal.documentInfo.HALMMapping =
                (this.DocumentTypeField.GetSerializationData() as CTTDocumentTypeField) ??
                throw new System.InvalidCastException("Type must be CTTDocumentTypeField");

            retVal.linkTypes = new List<CTTSpecRelationType>();
            foreach (var linkMapping in this.linkTypeMappings)
            {
                retVal.linkTypes.Add(linkMapping.GetSerializationData());
            }

            return retVal;
        }
    }
}
