/*
 * Builds the mapping target model offered for ReqIF import. It creates one target entity each for
 * requirement documents, requirements and links, plus a list of the menus that the offered fields
 * use. Fields are limited to those the user may edit by manual entry, and requirement types to
 * those the user may import into. CreateTargetFields records each menu field's menu in
 * referencedMenus as it goes, and CreateTargetMenus reads that dictionary afterwards, so the
 * entities must be built before the menus.
 */
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Constants;
using PELROBEXDotNetCore.Fields;
using PELROBEXDotNetCore.Fields.Menus;
using PELROBEXDotNetCore.Links;
using PELROBEXDotNetCore.RM;
using PELROBEXDotNetCore.Security;
using System.Collections.Generic;
using System.Linq;

namespace ReqIFExchange.Pages.MappingTargetIdentification
{
    public class CTTReqIFMappingTargetModelBuilder
    {
        /// <summary>
        /// Filled as a side effect of CreateTargetFields, with one entry per menu ID, and read by
        /// CreateTargetMenus.
        /// </summary>
        private readonly Dictionary<RecordID, CTTReferencedMenu> referencedMenus = new();

        private readonly ITTRequirementTypeLookup requirementTypes;
        private readonly ITTFieldDefinitionLookup fieldDefinitions;
        private readonly ITTMenuLookup menus;
        private readonly ITTLinkDefinitionLookup linkDefinitionLookup;
        private readonly ITTFieldLabelLookup fieldLabels;
        private readonly ITTFieldSecurityLookup fieldSecurityLookup;
        private readonly ITTSecurityLookup securityLookup;

        public CTTReqIFMappingTargetModelBuilder(ITTRequirementTypeLookup requirementTypes,
                                                 ITTFieldDefinitionLookup fieldDefinitions,
                                                 ITTMenuLookup menus,
                                                 ITTLinkDefinitionLookup linkDefinitionLookup,
                                                 ITTFieldLabelLookup fieldLabels,
                                                 ITTFieldSecurityLookup fieldSecurityLookup,
                                                 ITTSecurityLookup securityLookup)
        {
            this.requirementTypes = requirementTypes;
            this.fieldDefinitions = fieldDefinitions;
            this.menus = menus;
            this.linkDefinitionLookup = linkDefinitionLookup;
            this.fieldLabels = fieldLabels;
            this.fieldSecurityLookup = fieldSecurityLookup;
            this.securityLookup = securityLookup;
        }

        public CTTReqIFMappingTargetModel BuildTargetModel()
        {
            // C# evaluates arguments left to right, so CreateTargetEntities runs first and has
            // filled referencedMenus before CreateTargetMenus reads it. Swapping the two arguments
            // would yield an empty menu list.
            return new CTTReqIFMappingTargetModel(CreateTargetEntities(), CreateTargetMenus());
        }

        private IReadOnlyCollection<CTTTargetEntity> CreateTargetEntities()
        {
            // This order is the order of the entities in the model: documents, then requirements,
            // then links.
            return new List<CTTTargetEntity>
            {
                CreateRequirementDocumentTargetEntity(),
                CreateRequirementTargetEntity(),
                CreateLinkTargetEntity()
            };
        }

        private IReadOnlyCollection<CTTReqIFTargetMenu> CreateTargetMenus()
        {
            var targetMenus = new List<CTTReqIFTargetMenu>();

            foreach(var referencedMenu in this.referencedMenus.Values)
            {
                targetMenus.Add(CreateTargetMenu(referencedMenu));
            }

            return targetMenus;
        }

        private CTTReqIFTargetMenu CreateTargetMenu(CTTReferencedMenu referencedMenu)
        {
            var targetMenuFieldReferences = CreateTargetMenuFieldReferences(referencedMenu);

            // Fields are grouped by their owning type first, and the groups are then turned into
            // display entries.
            var targetTypes = CreateTargetMenuTypeReferences(targetMenuFieldReferences);

            var menuItemNames = new List<string>();
            foreach(CTTMenuItem menuItem in referencedMenu.Menu.MenuItems)
            {
                menuItemNames.Add(menuItem.Name);
            }

            return new CTTReqIFTargetMenu(referencedMenu.Menu, targetTypes, menuItemNames);
        }

        private List<CTTReqIFTargetTypeReference> CreateTargetMenuTypeReferences(Dictionary<TableID, List<CTTReqIFTargetMenuFieldReference>> typeReferenceData)
        {
            // Only requirements and requirement documents have display names here; fields owned by
            // any other type are left out of the menu's type references.
            var typeDisplayNames = new Dictionary<TableID, string>
            {
                { PELROBEXDefinedTypes.TT_REQUIREMENT, this.fieldLabels.Requirements_UP },
                { PELROBEXDefinedTypes.TT_REQUIREMENT_DOCUMENT, this.fieldLabels.RequirementDocuments_UP }
            };

            // The fixed order puts requirements before documents whatever order the dictionary
            // yields, and a type with no referencing fields is skipped.
            var orderedTypes = new List<TableID> { PELROBEXDefinedTypes.TT_REQUIREMENT, PELROBEXDefinedTypes.TT_REQUIREMENT_DOCUMENT };

            var typeReferenceList = new List<CTTReqIFTargetTypeReference>();
            foreach (TableID type in orderedTypes)
            {
                if (typeReferenceData.TryGetValue(type, out List<CTTReqIFTargetMenuFieldReference> menuReferences))
                {
                    typeReferenceList.Add(new CTTReqIFTargetTypeReference(typeDisplayNames[type], menuReferences));
                }
            }

            return typeReferenceList;
        }

        private Dictionary<TableID, List<CTTReqIFTargetMenuFieldReference>> CreateTargetMenuFieldReferences(CTTReferencedMenu referencedMenu)
        {
            var typeReferenceData = new Dictionary<TableID, List<CTTReqIFTargetMenuFieldReference>>();
            // Example: a menu used by two requirement fields and one document field gives two
            // entries under TT_REQUIREMENT and one under TT_REQUIREMENT_DOCUMENT.
            foreach(CTTFieldDefinitionMenu fieldDefMenu in referencedMenu.ReferencingFields)
            {
                if(!typeReferenceData.ContainsKey(fieldDefMenu.OwningEntityType))
                {
                    typeReferenceData[fieldDefMenu.OwningEntityType] = new List<CTTReqIFTargetMenuFieldReference>();
                }

                typeReferenceData[fieldDefMenu.OwningEntityType].Add(new CTTReqIFTargetMenuFieldReference(fieldDefMenu));
            }
            return typeReferenceData;
        }

        private CTTTargetEntity CreateRequirementDocumentTargetEntity()
        {
            var typeIdentifier = new CTTTypeIdentifier(PELROBEXDefinedTypes.TT_REQUIREMENT_DOCUMENT, TypeConstants.ANY_ITEM, this.fieldLabels.RequirementDocuments_US);
            // No target types are passed, so every document field that passes the filter is kept.
            return new CTTTargetEntity(typeIdentifier, null, CreateTargetFields(PELROBEXDefinedTypes.TT_REQUIREMENT_DOCUMENT));
        }

        private CTTTargetEntity CreateRequirementTargetEntity()
        {
            var typeIdentifier = new CTTTypeIdentifier(PELROBEXDefinedTypes.TT_REQUIREMENT, TypeConstants.ANY_ITEM, this.fieldLabels.Requirements_US);
            // Built before the fields, because each requirement field is kept only if it is
            // editable for at least one of these types.
            var targetTypeList = CreateTargetRequirementTypes();
            List<CTTTargetField> fieldList = CreateTargetFields(PELROBEXDefinedTypes.TT_REQUIREMENT, targetTypeList);
            return new CTTTargetEntity(typeIdentifier, targetTypeList, fieldList);
        }

        private CTTTargetEntity CreateLinkTargetEntity()
        {
            var typeIdentifier = new CTTTypeIdentifier(PELROBEXDefinedTypes.TT_LINK, TypeConstants.ANY_ITEM, "Link");
            // Link types come from parent-child link definitions, while the fields are read for
            // the peer-link type. The two headings label the columns of the link-type list.
            return new CTTTargetEntity(typeIdentifier, CreateTargetLinkTypes(), CreateTargetFields(PELROBEXDefinedTypes.TT_PEER_LINK))
            {
                TargetTypesHeadings = new List<string> { "Link definition", "Description" }
            };
        }

        private List<CTTTargetField> CreateTargetFields(TableID forType, List<CTTTargetType> targetTypeList = null)
        {
            // Read-only fields are excluded, and so are those that IncludeUserCustomer covers.
            var fieldDefFilter = new CTTFieldDefinitionFilter(forType)
            {
                IncludeReadonly = false,
                IncludeUserCustomer = false
            };
            // A field passes here if the user may edit it by manual entry for at least one
            // subtype; the per-subtype check follows further down.
            IEnumerable<CTTFieldDefinition> fieldDefinitionList = this.fieldDefinitions.GetFieldDefinitions(fieldDefFilter).Where(x => this.fieldSecurityLookup.CanUserEditFieldAnySubtype(CTTFieldSecurityMode.ManualEntry, x.FieldID));

            var targetFieldList = new List<CTTTargetField>();

            foreach (CTTFieldDefinition fieldDef in fieldDefinitionList)
            {
                CTTTargetField targetField;
                if(fieldDef is CTTFieldDefinitionMenu fieldDefMenu)
                {
                    CTTMenu menu = this.menus.GetMenuByID(fieldDefMenu.MenuID);
                    targetField = new CTTTargetMenuField(fieldDefMenu, menu);
                    // Each menu is registered once, and every menu field that uses it is appended
                    // to its ReferencingFields.
                    if(!this.referencedMenus.ContainsKey(menu.Id))
                    {
                        this.referencedMenus[menu.Id] = new CTTReferencedMenu(menu);
                    }
                    this.referencedMenus[menu.Id].ReferencingFields.Add(fieldDefMenu);
                }
                else
                {
                    targetField = new CTTTargetField(fieldDef);
                }

                // Only the requirement entity passes types. Example: with requirement types A and
                // B, a field editable only on B gets AllowedForSubtypes [B] and is kept, while a
                // field editable on neither is dropped.
                if (targetTypeList != null)
                {
                    // These are the types that this target
                    // field will be imported into.
                    foreach (CTTTargetType targetType in targetTypeList)
                    {
                        if (this.fieldSecurityLookup.CanUserEditField(CTTFieldSecurityMode.ManualEntry, fieldDef.FieldID, targetType.TypeIdentifier.SubtypeID))
                        {
                            targetField.AllowedForSubtypes.Add(targetType);
                        }
                    }
                }

                if(targetTypeList == null || targetField.AllowedForSubtypes.Any())
                {
                    targetFieldList.Add(targetField);
                }
            }

            return targetFieldList;
        }

        private List<CTTTargetType> CreateTargetRequirementTypes()
        {
            var targetTypeList = new List<CTTTargetType>();
            foreach (CTTRequirementType targetRequirementType in this.requirementTypes.GetRequirementTypes())
            {
                // A requirement type is offered only if the user holds the ReqIF import command
                // permission for that subtype.
                if (this.securityLookup.CanUserDo(CTTCommandSecurity.ReqIFImport, targetRequirementType.Identifier.SubtypeID))
                {
                    targetTypeList.Add(new CTTTargetType(targetRequirementType));
                }
            }
            return targetTypeList;
        }

        private List<CTTTargetType> CreateTargetLinkTypes()
        {
            var targetTypeList = new List<CTTTargetType>();
            foreach (CTTParentChildLinkDefinition targetLinkDefinition in this.linkDefinitionLookup.GetParentChildLinks())
            {
                // Only parent-child definitions that support the combined requirement and
                // requirement-document flags are offered as link types.
                if (targetLinkDefinition.SupportsType(CTTPeerLinkDefinition.LinkableTypes.Requirements | CTTPeerLinkDefinition.LinkableTypes.RequirementDocuments))
                {
                    targetTypeList.Add(new CTTTargetType(targetLinkDefinition));
                }
            }
            return targetTypeList;
        }

        /// <summary>
        /// Pairs one menu with the menu field definitions that reference it.
        /// </summary>
        private class CTTReferencedMenu
        {
            public CTTReferencedMenu(CTTMenu menu)
            {
                Menu = menu;
            }

            public CTTMenu Menu { get; private set; }

            public List<CTTFieldDefinitionMenu> ReferencingFields { get; private set; } = new();
        }
    }
}
