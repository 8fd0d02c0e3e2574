using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Fields;
using PELROBEXDotNetCore.Fields.Menus;
using ReqIFExchange.ReqIF.Mapping.DefaultPreMapping.JSON;
using ReqIFExchange.Database.Models.Mapping;
using ReqIFExchange.ReqIF.Types.DataTypes;
using Serilog;
using System.Collections.Generic;

namespace ReqIFExchange.ReqIF.Mapping.PreviousPreMapping
{
    /// <summary>
    /// Provides the previous configured mapping between an ReqIF attribute definition and an PELROBEX field definition.
    /// </summary>
    public class CTTPreviousPreMappingField : ITTPreMappingField
    {
        private readonly CTTTypeMappingModel typeMappingModel;
        private readonly CTTFieldDefinition  fieldDefinition;
        private readonly string               halmProjectUUID;

        /// <summary>
        /// Stays null unless PopulateMappedMenuItems runs on an enum mapping; GetMappedMenuItem
        /// then returns null for every value.
        /// </summary>
        private Dictionary<string, ITTPreMappingFieldEnumValue> mappedMenuItemIndex;

        private static readonly ILogger Logger = Log.ForContext<CTTPreviousPreMappingField>();

        public CTTPreviousPreMappingField(CTTTypeMappingModel typeMappingModel, CTTFieldDefinition fieldDefinition, string halmProjectUUID)
        {
            this.fieldDefinition  = fieldDefinition;
            this.typeMappingModel = typeMappingModel;
            this.halmProjectUUID  = halmProjectUUID;
        }

        /// <summary>
        /// This is the field code of the PELROBEX field definition that will be mapped to.
        /// </summary>
        public string HALMFieldCode => GetPELROBEXFieldDefinition().FieldCode;

        /// <summary>
        /// When an attribute definition is matched to more than one PELROBEX field definition, an attribute is selected by
        /// choosing the PELROBEX field with the highest mapping priority.
        /// </summary>
        public uint Priority { get; }

        /// <summary>
        /// Whether or not the enumeration values of this mapping were automatically mapped to PELROBEX menu items.
        /// </summary>
        public bool IsEnumAutoMapped => typeMappingModel.IsEnumFieldAutoMapped;

        /// <summary>
        /// Whether or not this is a mapping of an enumeration attribute that maps to an PELROBEX menu.
        /// </summary>
        public bool IsEnumMapping => typeMappingModel.IsEnumFieldMapping;

        /// <summary>
        /// Build the index of mapped enumeration menu item. One can decode an ReqIF enum value to an PELROBEX menu item.
        /// </summary>
        public void PopulateMappedMenuItems(ITTMenuLookup halmMenuLookup)
        {
            if (IsEnumMapping)
            {
                mappedMenuItemIndex = new Dictionary<string, ITTPreMappingFieldEnumValue>();
                // If the target field is not a menu field, the index stays empty and no enum value
                // maps.
                if (GetPELROBEXFieldDefinition() is CTTFieldDefinitionMenu pelrobexMenuField)
                {
                    foreach (var menuItemMapping in typeMappingModel.EnumToMenuItemMapping)
                    {
                        // Matched by menu item label within the field's menu, so a renamed item in
                        // the project no longer maps and is only logged.
                        var pelrobexMenuItem = halmMenuLookup.GetMenuItem(pelrobexMenuField.MenuID, menuItemMapping.HALMMenuItem.MenuItemLabel);
                        if (pelrobexMenuItem != null)
                        {
                            // Add throws if two stored enum mappings share a ReqIF value ID.
                            mappedMenuItemIndex.Add(menuItemMapping.ReqIFTypeId, new CTTPreviousPreMappingEnumValue(pelrobexMenuItem.Name));
                        }
                        else
                        {
                            Logger.Warning($"Cannot generate a new mapping based on a previous mapping. Attempted to map ReqIF '{menuItemMapping.ReqIFTypeId}' AttributionDefinition enumeration value to {Resources.PELROBEXProductName} '{menuItemMapping.HALMMenuItem.MenuItemLabel}' menu item with record ID {pelrobexMenuField.MenuID}, but the item was not found in the {Resources.PELROBEXProductName} project with UUID {halmProjectUUID}");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get the mapped PELROBEX field definition.
        /// </summary>
        public CTTFieldDefinition GetPELROBEXFieldDefinition()
        {
            return fieldDefinition;
        }

        /// <summary>
        /// Get the mapped PELROBEX menu item for a specified ReqIF enumeration value. Returns null if the enumeration value was not mapped to an PELROBEX menu item.
        /// </summary>
        public ITTPreMappingFieldEnumValue GetMappedMenuItem(CTTReqIFDataTypeDefinitionEnumerationValue enumValue)
        {
            ITTPreMappingFieldEnumValue result = null;
            if (mappedMenuItemIndex != null)
            {
                // Keyed by the enum value's ReqIF ID, matching the ReqIFTypeId stored for each
                // enum mapping.
                mappedMenuItemIndex.TryGetValue(enumValue.ID, out result);
            }
            return result;
        }
    }
}
