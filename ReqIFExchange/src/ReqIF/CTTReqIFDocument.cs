using System.Collections.Generic;
using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.ReqIF.Types;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF
{
    /// <summary>
    /// Represents a ReqIF in terms of information transfer (from one tool to another).
    /// </summary>
    public class CTTReqIFDocument : ITTReqIFDataSource
    {
        /// <summary>
        /// Gets the root ReqIF element.
        /// </summary>
        private readonly ReqIFSharp.ReqIF document;

        private CTTReqIFHeader reqIFHeader;

        /// <summary>
        /// Gets the list of all the spec object types of the document.
        /// </summary>
        private readonly List<CTTReqIFSpecObjectType> specObjectTypes = new List<CTTReqIFSpecObjectType>();

        /// <summary>
        /// Gets the list of all the specification types of the document.
        /// </summary>
        private readonly List<CTTReqIFSpecificationType> specificationTypes = new List<CTTReqIFSpecificationType>();

        /// <summary>
        /// Gets the list of all the spec relation types of the document.
        /// </summary>
        private readonly List<CTTReqIFSpecRelationType> specRelationTypes = new List<CTTReqIFSpecRelationType>();

        /// <summary>
        /// Gets the list of all the spec object data of the document.
        /// </summary>
        private readonly List<CTTReqIFSpecObject> specObjects = new List<CTTReqIFSpecObject>();

        /// <summary>
        /// Gets the list of all the specification data of the document.
        /// </summary>
        private readonly List<CTTReqIFSpecification> specifications = new List<CTTReqIFSpecification>();

        /// <summary>
        /// Gets the list of all the spec relation data of the document.
        /// </summary>
        private readonly List<CTTReqIFSpecRelation> specRelations = new List<CTTReqIFSpecRelation>();

        /// <summary>
        /// Initializes a new instance of the <see cref="CTTReqIFDocument"/> class.
        ///         Constructor that creates an internal representation of CTTReqIFDocument
        ///         given a ReqIF loaded with the ReqIFSDK.
        /// </summary>
        /// <param name="document">Reqif document.</param>
        /// <param name="rootDirectory">Directory where the ReqIF document is placed.</param>
        /// <param name="filename">The ReqIF file name.</param>
        /// <param name="importLog">Warning messages detected during the import of the ReqIF file, if any.</param>
        public CTTReqIFDocument(ReqIFSharp.ReqIF document, string rootDirectory, string filename, CTTReqIFImportLog importLog)
        {
            // The ReqIFSharp object is kept by reference, and the wrappers built below read from
            // the same instance.
            this.document = document;
            this.RootReqIFDirectory = rootDirectory;
            this.FileMessages = importLog;

            // The session identifier is built from the file name alone, which matches how the
            // loader looks documents up in the cache.
            this.DocumentIdentifier = new CTTReqIFDocumentSessionIdentifier(filename);
            this.OriginalReqIFFilename = filename;

            // This must run after document is assigned, because every wrapper is built from it; a
            // null document or content fails here.
            this.CreateWrapperObjects();
        }

        /// <summary>
        /// Gets the root path of the ReqIF document folder.
        /// </summary>
        public string RootReqIFDirectory { get; private set; }

        /// <summary>
        /// Gets the identifier for this bulk of ReqIF data.
        /// </summary>
        public CTTReqIFDocumentSessionIdentifier DocumentIdentifier { get; private set; }

        /// <summary>
        /// Gets the header of the document.
        /// </summary>
        public ITTReqIFHeader Header
        {
            get
            {
                return this.reqIFHeader;
            }
        }

        /// <summary>
        /// Gets the list of all the spec object types of the document.
        /// </summary>
        public IReadOnlyList<CTTReqIFSpecObjectType> SpecObjectTypes
        {
            get
            {
                return this.specObjectTypes;
            }
        }

        /// <summary>
        /// Gets the list of all the specification types of the document.
        /// </summary>
        public IReadOnlyList<CTTReqIFSpecificationType> SpecificationTypes
        {
            get
            {
                return this.specificationTypes;
            }
        }

        /// <summary>
        /// Gets the list of all the spec relation types of the document.
        /// </summary>
        public IReadOnlyList<CTTReqIFSpecRelationType> SpecRelationTypes
        {
            get
            {
                return this.specRelationTypes;
            }
        }

        /// <summary>
        /// Gets the list of all the spec object of the document.
        /// </summary>
        public IReadOnlyList<CTTReqIFSpecObject> SpecObjects
        {
            get
            {
                return this.specObjects;
            }
        }

        /// <summary>
        /// Gets the list of all the specification of the document.
        /// </summary>
        public IReadOnlyList<CTTReqIFSpecification> Specifications
        {
            get
            {
                return this.specifications;
            }
        }

        /// <summary>
        /// Gets the list of all the spec relation of the document.
        /// </summary>
        public IReadOnlyList<CTTReqIFSpecRelation> SpecRelations
        {
            get
            {
                return this.specRelations;
            }
        }

        /// <summary>
        /// Gets warnings issued by the ReqIF file loader with information about this ReqIF file.
        /// </summary>
        public CTTReqIFImportLog FileMessages { get; private set; }

        /// <summary>
        /// Holds the original ReqIF filename to this document
        /// </summary>
        public string OriginalReqIFFilename { get; private set; }

        /// <summary>
        /// Gets all ReqIF type identifiers.
        /// </summary>
        public IList<string> GetAllTypeIdentifiers()
        {
            List<string> allTypeIdentifiers = new List<string>();
            // Identifiers are listed in fixed order: specification types, then spec object types,
            // then relation types. Each type ID comes right before its attribute IDs, and
            // duplicates are kept.
            this.GetAllReqIFIdentifiers(this.SpecificationTypes, allTypeIdentifiers);
            this.GetAllReqIFIdentifiers(this.SpecObjectTypes, allTypeIdentifiers);
            this.GetAllReqIFIdentifiers(this.SpecRelationTypes, allTypeIdentifiers);
            return allTypeIdentifiers;
        }

        /// <summary>
        /// Returns the raw ReqIF objects of all chunks of ReqIF data.
        /// </summary>
        /// <returns>An IEnumerable of the ReqIF object representing each chunk of ReqIF data.</returns>
        public IEnumerable<ReqIFSharp.ReqIF> GetRawReqIF()
        {
            // A document always wraps exactly one ReqIF, so the sequence has a single element.
            return new[] { this.document };
        }

        /// <summary>
        /// Creates wrapper objects around the reqif Sharp objects.
        /// </summary>
        private void CreateWrapperObjects()
        {
            // The header wrapper is created eagerly. Header stays null until this runs.
            this.reqIFHeader = new CTTReqIFHeader(this.document.TheHeader);

            ReqIFContent coreContent = this.document.CoreContent;

            this.CreateTypeObjects(coreContent.SpecTypes);

            this.CreateDataObjects(coreContent);
        }

        /// <summary>
        /// Creates wrapper objects for the specTypes received as parameter.
        /// </summary>
        /// <param name="specTypes">Spec types.</param>
        private void CreateTypeObjects(ICollection<SpecType> specTypes)
        {
            // Each spec type is placed by its runtime type. Relation group types are skipped, and
            // any other subtype is silently ignored too.
            foreach (SpecType specType in specTypes)
            {
                switch (specType)
                {
                    case SpecObjectType specObjectType:
                        this.specObjectTypes.Add(new CTTReqIFSpecObjectType(specObjectType));
                        break;
                    case SpecificationType specificationType:
                        this.specificationTypes.Add(new CTTReqIFSpecificationType(specificationType));
                        break;
                    case SpecRelationType specRelationType:
                        this.specRelationTypes.Add(new CTTReqIFSpecRelationType(specRelationType));
                        break;
                    case RelationGroupType _:
                        // Relation group types are not supported
                        break;
                }
            }
        }

        /// <summary>
        /// Creates wrapper objects for the document specs and specifications.
        /// </summary>
        /// <param name="coreContent">Core content.</param>
        private void CreateDataObjects(ReqIFContent coreContent)
        {
            // Process spec objects
            foreach (SpecObject specObject in coreContent.SpecObjects)
            {
                // Wrappers keep the source order of CoreContent within each list.
                this.specObjects.Add(new CTTReqIFSpecObject(specObject));
            }

            // Process specifications
            foreach (Specification specification in coreContent.Specifications)
            {
                this.specifications.Add(new CTTReqIFSpecification(specification));
            }

            // Process spec relations
            foreach (SpecRelation specRelation in coreContent.SpecRelations)
            {
                this.specRelations.Add(new CTTReqIFSpecRelation(specRelation));
            }
        }

        /// <summary>
        /// Gets recursively all ReqIF identifiers from this list.
        /// </summary>
        /// <param name="specTypes">The types.</param>
        /// <param name="listToPopulate">The list to populate.</param>
        private void GetAllReqIFIdentifiers(IReadOnlyList<CTTReqIFSpecType> specTypes, List<string> listToPopulate)
        {
            // Capacity is grown ahead by the number of types; raising it above the current
            // capacity reallocates the backing array.
            listToPopulate.Capacity += specTypes.Count;
            foreach (CTTReqIFSpecType specType in specTypes)
            {
                this.GetAllReqIFIdentifiers(specType, listToPopulate);
            }
        }

        private void GetAllReqIFIdentifiers(CTTReqIFSpecType specType, List<string> listToPopulate)
        {
            listToPopulate.Add(specType.ID);
            // The capacity is grown again for each type's attributes, so one call can reallocate
            // several times.
            listToPopulate.Capacity += specType.Attributes.Count;
            foreach (CTTReqIFAttributeDefinition attDef in specType.Attributes)
            {
                this.GetAllReqIFIdentifiers(attDef, listToPopulate);
            }
        }

        private void GetAllReqIFIdentifiers(CTTReqIFAttributeDefinition attDef, List<string> listToPopulate)
        {
            listToPopulate.Add(attDef.ID);
        }
    }
}
