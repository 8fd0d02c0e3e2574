/*
 * Reads a YAML mapping file into a CTTRoot tree and turns it into one CTTReqIFMapping, resolving
 * each entry's reqifID against the ReqIF index built in the constructor and its target name
 * against the server data lookup. Requirement types, document types and link types load in that
 * order, each pulling in its field mappings and, for enumerations, its menu item mappings. Entries
 * with no ReqIF match are skipped with a warning in ImportLog; unresolved target names still yield
 * a mapping but carry an error on that mapping's own log. ImportLog is cleared on every
 * LoadMapping call, and cancellation is checked once per type entry.
 */
namespace ReqIFExchange.ReqIF.Mapping
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;

    using PELROBEXDotNetCore;
    using PELROBEXDotNetCore.Fields;
    using PELROBEXDotNetCore.Links;

    using ReqIFExchange.ReqIF.Import;
    using ReqIFExchange.ReqIF.Mapping.YAML;
    using ReqIFExchange.ReqIF.Types;
    using ReqIFExchange.ReqIF.Types.DataTypes;
    using ReqIFExchange.RPC;

    using YamlDotNet.Core.Tokens;
    using YamlDotNet.Serialization;

    /// <summary>
    /// The <c>CTTReqIFMappingLoader</c> is used to load YAML mapping files and create a 
    /// consolidated <seealso cref="CTTReqIFMapping"/> object.
    /// </summary>
    public class CTTReqIFMappingLoader
    {
        /// <summary>
        /// Loader-level warnings about YAML entries that match nothing in the ReqIF data; errors
        /// about unresolved targets go to each mapping's own log instead. It is cleared by each
        /// LoadMapping call, so it reflects only the latest load.
        /// </summary>
        public CTTReqIFImportLog ImportLog { get; } = new CTTReqIFImportLog();

        /// <summary>
        /// Built once from the ReqIF data source, so every reqifID in any later mapping file is
        /// matched against this same data.
        /// </summary>
        private readonly CTTReqIFIndex reqIFIndex;
        /// <summary>
        /// Server-side types, fields, link definitions and labels that YAML target names are
        /// resolved against; the caller supplies it.
        /// </summary>
        private readonly CTTServerDataLookup dataLookup;

        public CTTReqIFMappingLoader(ITTReqIFDataSource reqIFData, CTTServerDataLookup existingDataLookup)
        {
            this.reqIFIndex = new CTTReqIFIndex(reqIFData);
            this.dataLookup = existingDataLookup;
        }

        /// <summary>
        /// Load the mapping data from a YAML file.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public virtual CTTReqIFMapping LoadMapping(string filePath, CancellationToken cancellationToken)
        {
            // Clearing first keeps warnings from an earlier file out of this load's log.
            ImportLog.ClearLog();
            CTTReqIFMapping mapping = new CTTReqIFMapping();

            CTTRoot? root = null;
            using (Stream stream = File.OpenRead(filePath))
            using (StreamReader streamReader = new StreamReader(stream))
            {
                // Built with default settings, so YAML keys are matched to the property names of
                // CTTRoot and its children as they are spelled.
                IDeserializer deserializer = new DeserializerBuilder().Build();
                root = deserializer.Deserialize<CTTRoot>(streamReader);
            }

            // Checked after the file is read, so a cancellation during the read stops the load
            // before any mapping work starts.
            cancellationToken.ThrowIfCancellationRequested();

            // Create MappingBO from Yaml data.
            if (root != null)
            {
                this.LoadFromSerializationData(root, mapping, cancellationToken);
            }

            // Set even when the YAML yielded no root; for "maps/spec.reqif.yaml" this gives
            // "spec.reqif", since only the last extension is removed.
            mapping.OriginalFilename = Path.GetFileNameWithoutExtension(filePath);
            return mapping;
        }

        /// <summary>
        /// Protected so a subclass can supply an already deserialized root. mappingConfiguration is
        /// read directly, while the list sections may be null and each loader below skips them.
        /// </summary>
        protected void LoadFromSerializationData(CTTRoot root, CTTReqIFMapping mapping, CancellationToken cancellationToken)
        {
            // Configuration
            mapping.Description = root.mappingConfiguration.description;

            // Requirement Type (aka ReqIF Spec Object Types) and fields (aka ReqIF Attribute Definitions).
            this.LoadRequirementTypeMappings(root.objectTypes, mapping, cancellationToken);

            // Document Type Field and document types (aka ReqIF Specification Types).
            this.LoadDocumentTypeMappings(root.documentInfo, mapping, cancellationToken);

            // Link Types (aka ReqIF Spec Relation Types)
            this.LoadLinkTypeMappings(root.linkTypes, mapping, cancellationToken);
        }

        /// <summary>
        /// Creates one requirement type mapping per YAML object type whose reqifID exists in the
        /// ReqIF data. The mapping is added even when its item type is blank or unknown; in both
        /// cases its identifier is null, and only the unknown case gets an error. For example,
        /// itemType "Story" with no such type on the server yields a mapping with a null
        /// identifier, mapping text "Story" and an error.
        /// </summary>
        private void LoadRequirementTypeMappings(IReadOnlyCollection<CTTSpecObjectType> specObjectTypesYAML, CTTReqIFMapping mapping, CancellationToken cancellationToken)
        {
            if (specObjectTypesYAML != null)
            {
                foreach (CTTSpecObjectType specObjectTypeYAML in specObjectTypesYAML)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    CTTReqIFSpecObjectType? reqIFType = this.reqIFIndex.FindSpecObjectType(specObjectTypeYAML.reqifID);
                    if (reqIFType != null)
                    {
                        // A missing HALMMapping section is read as an empty item type, which
                        // leaves the type unmapped without an error.
                        string pelrobexItemType = specObjectTypeYAML.HALMMapping?.itemType ?? ""; // HALM should always be non-null.

                        CTTTypeIdentifier? requirementTypeIdentifier = null;
                        if (!string.IsNullOrEmpty(pelrobexItemType))
                        {
                            // Lookup by name; an unknown name leaves the identifier null rather
                            // than throwing.
                            requirementTypeIdentifier = this.dataLookup.RequirementTypeLookup.GetRequirementTypeByName(pelrobexItemType)?.Identifier;
                        }
                        CTTReqIFRequirementTypeMapping newMapping = new CTTReqIFRequirementTypeMapping(reqIFType, requirementTypeIdentifier, pelrobexItemType);

                        // Attributes are looked up under this ReqIF type's ID, so an attribute ID
                        // listed under the wrong type is reported as missing.
                        this.LoadFieldMappings(specObjectTypeYAML.fieldTypes, newMapping.FieldMappingLookup, reqIFType);
                        mapping.AddMapping(newMapping);
                        // The error is added after the mapping, so the mapping is still part of
                        // the result and carries its own failure.
                        if (!string.IsNullOrEmpty(pelrobexItemType) && requirementTypeIdentifier == null)
                        {
                            newMapping.TypeMappingLog.AddError($"ReqIF SpecObjectType will not be mapped to {Resources.PELROBEXProductName} '{pelrobexItemType}' because the {this.dataLookup.FieldLabelLookup.Requirements_LS} type does not exist.");
                        }
                    }
                    else
                    {
                        this.RecordLoadingWarning($"Mapping file contains ReqIF '{specObjectTypeYAML.GetReqIFIdentifier()}' SpecObjectType, which does not exist in the ReqIF data and will be ignored.", 
                            MessageSource.MappingFile, MessageResolution.NoChange);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the single document type field mapping from an enumeration of all specification
        /// types in the ReqIF data, then one mapping per YAML document type whose reqifID exists.
        /// The same field mapping object is appended to the field lookup of every document type
        /// mapping, so the menu item mappings set here are shared by all of them.
        /// </summary>
        private void LoadDocumentTypeMappings(CTTDocumentInfo documentInfo, CTTReqIFMapping mapping, CancellationToken cancellationToken)
        {
            // A null SpecificationTypes list is treated as empty rather than failing.
            IReadOnlyList<CTTReqIFSpecificationType> specificationTypes = this.reqIFIndex.ReqIFDataSource.SpecificationTypes ?? new List<CTTReqIFSpecificationType>();
            CTTReqIFAttributeDefinitionSpecTypeEnum allSpecificationTypeEnum = new CTTReqIFAttributeDefinitionSpecTypeEnum(specificationTypes);

            // Add the Document Type field from YAML.
            string documentTypeFieldYAML = documentInfo?.HALMMapping?.documentTypeField ?? "";
            // Assigned even when documentInfo or its field name is missing, so the document type
            // mappings below can always add it; it is created with no server field.
            mapping.DocumentTypeField = new CTTReqIFDocumentTypeFieldMapping(allSpecificationTypeEnum, null, documentTypeFieldYAML);
            if (!string.IsNullOrWhiteSpace(documentInfo?.HALMMapping?.documentTypeField))
            {
                CTTReqIFDocumentTypeFieldMapping docTypeField = mapping.DocumentTypeField;
                // Resolved by name in the RequirementDocuments table only, unlike attribute
                // fields, which are matched by code or name.
                docTypeField.PELROBEXField = this.dataLookup.FieldLookup.GetFieldDefinition(TableID.RequirementDocuments, documentInfo.HALMMapping.documentTypeField);
                if (docTypeField.PELROBEXField == null)
                {
                    docTypeField.FieldMappingLog.AddError($"Cannot map the ReqIF document type field to the {Resources.PELROBEXProductName} field '{documentInfo.HALMMapping.documentTypeField}' field because the field does not exist.");
                }
                else
                {
                    // Menu Items.
                    List<CTTReqIFEnumValueMapping> menuItemMappings = this.LoadEnumFieldMapping(allSpecificationTypeEnum, docTypeField, documentInfo.HALMMapping);
                    // Menu item entries are matched against the specification-type enumeration
                    // built above, and they are loaded only when the server field exists.
                    docTypeField.ValueMappings.AddValueMappings(menuItemMappings);
                    // The YAML flag reads as false when the key is absent.
                    docTypeField.CreateOrMapUnmappedValues = documentInfo.HALMMapping.createOrMapUnmappedMenuItems;
                }
            }

            // Now add the document types.
            if (documentInfo?.documentTypes != null)
            {
                foreach (CTTSpecificationType docSpecTypeYAML in documentInfo.documentTypes)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    CTTReqIFSpecificationType? reqIFType = this.reqIFIndex.FindSpecificationType(docSpecTypeYAML.reqifID);
                    if (reqIFType != null)
                    {
                        // The factory builds the mapping from the ReqIF type and field labels
                        // alone; the YAML entry carries no target type for documents.
                        CTTReqIFDocumentTypeMapping docTypeMapping = CTTReqIFDocumentTypeMapping.CreateDocumentTypeMapping(reqIFType, this.dataLookup.FieldLabelLookup);

                        this.LoadFieldMappings(docSpecTypeYAML.fieldTypes, docTypeMapping.FieldMappingLookup, reqIFType);

                        // Add the doc type field after lodaing other fields so that the order is maintained.
                        docTypeMapping.FieldMappingLookup.AddFieldMapping(mapping.DocumentTypeField);

                        mapping.AddMapping(docTypeMapping);
                    }
                    else
                    {
                        this.RecordLoadingWarning($"Mapping file contains ReqIF '{docSpecTypeYAML.GetReqIFIdentifier()}' SpecificationType, which does not exist in the ReqIF data and will be ignored", 
                            MessageSource.MappingFile, MessageResolution.NoChange);
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as requirement types but resolves the target against link
        /// definitions by name. The YAML field list for link types may be null, which
        /// LoadFieldMappings skips.
        /// </summary>
        private void LoadLinkTypeMappings(IReadOnlyCollection<CTTSpecRelationType> relationTypesYAML, CTTReqIFMapping mapping, CancellationToken cancellationToken)
        {
            if (relationTypesYAML != null)
            {
                foreach (CTTSpecRelationType specRelationTypeYAML in relationTypesYAML)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    CTTReqIFSpecRelationType? reqIFType = this.reqIFIndex.FindRelationType(specRelationTypeYAML.reqifID);
                    if (reqIFType != null)
                    {
                        string pelrobexLinkDef = specRelationTypeYAML.HALMMapping?.linkDefinition ?? "";

                        CTTPeerLinkDefinition? peerLinkDefinition = null;
                        if (!string.IsNullOrEmpty(pelrobexLinkDef))
                        {
                            peerLinkDefinition = this.dataLookup.LinkDefinitionLookup.GetLinkDefinition(pelrobexLinkDef);
                        }

                        CTTReqIFLinkTypeMapping newMapping = new CTTReqIFLinkTypeMapping(reqIFType, peerLinkDefinition, pelrobexLinkDef);

                        this.LoadFieldMappings(specRelationTypeYAML.fieldTypes, newMapping.FieldMappingLookup, reqIFType);
                        mapping.AddMapping(newMapping);
                        // As for requirement types, a blank name means unmapped and only an
                        // unknown name is an error.
                        if (!string.IsNullOrEmpty(pelrobexLinkDef) && peerLinkDefinition == null)
                        {
                            newMapping.TypeMappingLog.AddError($"Cannot map ReqIF SpecRelationType to the {Resources.PELROBEXProductName} '{pelrobexLinkDef}' link definition because the definition does not exist.");
                        }
                    }
                    else
                    {
                        this.RecordLoadingWarning($"Mapping file contains ReqIF '{specRelationTypeYAML.GetReqIFIdentifier()}' SpecRelationType, which does not exist in the ReqIF data and will be ignored", 
                            MessageSource.MappingFile, MessageResolution.NoChange);
                    }
                }
            }
        }

        /// <summary>
        /// Creates one field mapping per YAML attribute found under parentType, resolving the field
        /// by code or name in the table the lookup is bound to, such as Requirements for
        /// requirement types. Enumeration attributes become enum field mappings with menu item
        /// mappings; all other attributes go through AddNewFieldMapping. Cancellation is not
        /// checked inside this loop.
        /// </summary>
        private void LoadFieldMappings(IReadOnlyCollection<CTTAttributeDefinition>? attributesYAML, ITTReqIFFieldMappingLookup fieldMappingLookup, CTTReqIFSpecType parentType)
        {
            if (attributesYAML != null)
            {
                foreach (CTTAttributeDefinition attributeYAML in attributesYAML)
                {
                    CTTReqIFAttributeDefinition? reqIFAttribute = this.reqIFIndex.FindAttribute(parentType.ID, attributeYAML.reqifID);
                    if (reqIFAttribute != null)
                    {
                        // Null or whitespace means the attribute is left unmapped.
                        string? fieldYAML = attributeYAML.HALMMapping?.fieldCode;

                        CTTFieldDefinition? pelrobexField = null;
                        if (!string.IsNullOrWhiteSpace(fieldYAML))
                        {
                            pelrobexField = this.dataLookup.FieldLookup.GetFieldDefinitionByCodeOrName(fieldMappingLookup.PELROBEXFieldType, fieldYAML);
                        }

                        CTTReqIFFieldMapping fieldMapping;
                        if (reqIFAttribute is CTTReqIFAttributeDefinitionEnumeration enumAttribute)
                        {
                            // A missing field code is passed through as null mapping text.
                            fieldMapping = new CTTReqIFEnumFieldMapping(enumAttribute, pelrobexField, fieldYAML!);
                            if (fieldMapping is CTTReqIFEnumFieldMapping enumFieldMapping)
                            {
                                // Menu Items.
                                List<CTTReqIFEnumValueMapping> menuItemMappings = this.LoadEnumFieldMapping(enumAttribute, enumFieldMapping, attributeYAML);
                                enumFieldMapping.ValueMappings.AddValueMappings(menuItemMappings);

                                // A missing flag or mapping section in the YAML is read as false.
                                enumFieldMapping.CreateOrMapUnmappedValues = attributeYAML.HALMMapping?.createOrMapUnmappedMenuItems ?? false;
                            }
                            // Enum mappings are built here and must be added explicitly, whereas
                            // AddNewFieldMapping below both creates and adds.
                            fieldMappingLookup.AddFieldMapping(fieldMapping);
                        }
                        else
                        {
                            fieldMapping = fieldMappingLookup.AddNewFieldMapping(reqIFAttribute, pelrobexField, fieldYAML, null);
                        }

                        // For example, a fieldCode "Priorty" that matches no field code or name
                        // yields a mapping with a null field and this error; a blank code yields
                        // no error.
                        if (!string.IsNullOrWhiteSpace(fieldYAML) && pelrobexField == null)
                        {
                            fieldMapping.FieldMappingLog.AddError($"Cannot map ReqIF AttributeDefinition to the {Resources.PELROBEXProductName} '{fieldYAML}' field because the field does not exist.");
                        }
                    }
                    else
                    {
                        this.RecordLoadingWarning($"Mapping file contains ReqIF '{attributeYAML.GetReqIFIdentifier()}' AttributeDefinition, which does not exist in the ReqIF data and will be ignored.",
                            MessageSource.MappingFile, MessageResolution.NoChange);
                    }
                }
            }
        }

        /// <summary>
        /// Returns one value mapping, in YAML order, per menu item entry whose reqifID is a value
        /// of the ReqIF enumeration; unknown IDs are warned about on the field mapping's log, not
        /// in ImportLog. A missing list gives an empty result, and a missing HALMMapping gives a
        /// null menu item name.
        /// </summary>
        private List<CTTReqIFEnumValueMapping> LoadEnumFieldMapping(CTTReqIFAttributeDefinitionEnumeration enumAttribute, CTTReqIFEnumFieldMapping enumFieldMapping, ITTAttributeDefinition enumAttributeYAML)
        {
            List<CTTReqIFEnumValueMapping> valueMappings = new List<CTTReqIFEnumValueMapping>();
            if (enumAttributeYAML.menuItemMapping != null)
            {
                foreach (CTTAttributeDefinitionEnumValue enumValueYAML in enumAttributeYAML.menuItemMapping)
                {
                    CTTReqIFDataTypeDefinitionEnumerationValue? enumValue = enumAttribute.GetEnumValue(enumValueYAML.reqifID);
                    if (enumValue == null)
                    {
                        enumFieldMapping.FieldMappingLog.AddWarning($"Mapping file contains ReqIF '{enumValueYAML.GetReqIFIdentifier()}' AttributeDefinition enumeration value, which does not exist in the ReqIF data and will be ignored.");
                    }
                    else
                    {
                        CTTReqIFEnumValueMapping enumValueMapping = new CTTReqIFEnumValueMapping(enumValue, enumValueYAML.HALMMapping?.menuItemName);
                        valueMappings.Add(enumValueMapping);
                    }
                }
            }
            return valueMappings;
        }

        /// <summary>
        /// Loader-level warnings pass through here into ImportLog with their source and resolution.
        /// </summary>
        private void RecordLoadingWarning(string message, MessageSource source, MessageResolution resolution)
        {
            this.ImportLog.AddWarning(message, source, resolution);
        }

        /// <summary>
        /// Error counterpart, writing to the same ImportLog.
        /// </summary>
        private void RecordLoadingError(string message, MessageSource source, MessageResolution resolution)
        {
            this.ImportLog.AddError(message, source, resolution);
        }
    }
}
