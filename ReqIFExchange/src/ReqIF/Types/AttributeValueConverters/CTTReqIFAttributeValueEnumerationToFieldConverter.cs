/*
 * Turns a ReqIF enumeration attribute value into a tool field whose shape depends on the visited
 * field definition: a menu field gets menu item ids or new labels, and a single-line string gets
 * the joined display names. Each enum value goes through the field mapping. An explicit value
 * mapping to a menu label is looked up in the existing menu. Otherwise, when unmapped values may
 * be created or mapped, the value's display text is matched against the menu or added to it. The
 * outcome is written back through the value mapping's Mark methods.
 */
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Constants;
using PELROBEXDotNetCore.Fields;
using PELROBEXDotNetCore.Fields.Menus;
using BelveNor.JsonTypes.RPC.Fields;
using ReqIFExchange.Fields;
using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.ReqIF.Import.Validation;
using ReqIFExchange.ReqIF.Mapping;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types.AttributeValueConverters;

public class CTTReqIFAttributeValueEnumerationToFieldConverter : CTTReqIFSpecialFieldDefinitionVisitor<Field>
{
	private readonly AttributeValueEnumeration attributeValue;

    private readonly CTTReqIFEnumFieldMapping fieldMapping;
    private readonly CTTReqIFImportData importData;

    public CTTReqIFAttributeValueEnumerationToFieldConverter(AttributeValueEnumeration inValue, CTTReqIFEnumFieldMapping fieldMapping, CTTReqIFImportData importData)
	{
        DefaultReturn = null;

        this.fieldMapping = fieldMapping;
		this.importData = importData;

		attributeValue = inValue;
	}
    
	#region CTTReqIFSpecialFieldDefinitionVisitor override methods

	public override Field? Visit(CTTFieldDefinitionMenu menuField)
	{
		Field? retVal = null;

		var autoMapUnmapped = fieldMapping.CreateOrMapUnmappedValues;

		var fieldId = menuField.FieldID.Id;

		// Multi-select menus keep every value that converts and drop those that give null; the
		// array field is returned even when it ends up empty.
		if (menuField.MultiSelectEnabled)
		{
			var multiSelectField = new MenuItemArrayField {id = fieldId};
			retVal = multiSelectField;

			multiSelectField.menuItemArray = new List<MenuItemValue>();

			foreach (var value in attributeValue.Values)
			{
				MenuItemValue? menuItemValue = ConvertToMenuItemValue(autoMapUnmapped, value, menuField);

                if (menuItemValue != null)
				{
					multiSelectField.menuItemArray.Add(menuItemValue);
				}
			}
		}
		else
		{
			MenuItemField menuItemField = new MenuItemField {id = fieldId};

			// Warns when the ReqIF definition is multi-valued and more than one value is present,
			// because only the first can go into a single-select menu.
			bool isReqIfMultiSelect = (attributeValue.AttributeDefinition as AttributeDefinitionEnumeration)?.IsMultiValued ?? false;

			if (isReqIfMultiSelect == true && attributeValue.Values.Count > 1)
			{
				var reqIfAttributeIdentifier = new CTTReqIFIdentifier(attributeValue.AttributeDefinition);
				var reqIfEnumListString = string.Join(",", attributeValue.Values.Select(x => x.LongName ?? x.Description ?? x.Identifier));
				var logMessage =
					$"The {Resources.PELROBEXProductName} '{menuField.LongName}' menu field only allows single value selection and the ReqIF '{reqIfAttributeIdentifier}' AttributeDefinition allows multiple selection. " +
					$"Only the first enum value from the following list can be imported: {reqIfEnumListString}";

				importData.ValidationLog.AddError(logMessage, MessageSource.MappingFile, MessageResolution.AutoCorrected);
			}

			// Only the first value is used; an empty value list gives null, and so no field.
			menuItemField.menuItem = ConvertToMenuItemValue(autoMapUnmapped, attributeValue.Values?.FirstOrDefault(), menuField);

			if (menuItemField.menuItem != null)
			{
				retVal = menuItemField;
			}
		}

		return retVal;
	}

	public override Field Visit(CTTFieldDefinitionSingleLineString stringField)
	{
		// Values are comma-joined by display text, so enum values A and B give "A,B", before the
		// result is checked and truncated against the field.
		var values = string.Join(",", attributeValue.Values.Select(x => x.ToIdentifier().DisplayText));
		values = CTTReqIFSingleLineStringValidator.CheckAndTruncateValue(attributeValue.AttributeDefinition.ToIdentifier(), stringField, values, importData.ValidationLog);

		return new StringField {id = stringField.FieldID.Id, @string = values};
	}

	#endregion

	#region Helper methods

	/// <summary>
	/// Returns null for a null value, and also when a value mapping exists but is not valid, in
	/// which case nothing is marked. A mapping with a non-blank menu label takes precedence over
	/// auto-mapping. With neither, the mapping, if there is one, is marked as mapped to nothing.
	/// </summary>
	private MenuItemValue? ConvertToMenuItemValue(bool autoMapUnmapped, EnumValue? value, CTTFieldDefinitionMenu menuField)
	{
		MenuItemValue? menuItemValue = null;

		if (value != null)
		{
			var enumValueMapping = fieldMapping.ValueMappings.GetMapping(value.Identifier);

			if (enumValueMapping == null || enumValueMapping.IsMappingValid() == true)
			{
				if (enumValueMapping != null && !string.IsNullOrWhiteSpace(enumValueMapping.MenuItemLabel))
				{
					menuItemValue = ConvertMappedValue(enumValueMapping, value, menuField);
				}
				else if (autoMapUnmapped == true)
				{
					menuItemValue = ConvertAutoMappedValue(enumValueMapping, value, menuField);
				}
				else
				{
					enumValueMapping?.MarkAsManuallyMappedToNothing();
				}
			}
		}

		return menuItemValue;
	}

	private MenuItemValue? ConvertMappedValue(CTTReqIFEnumValueMapping enumValueMapping, EnumValue value, CTTFieldDefinitionMenu menuField)
	{
		MenuItemValue? retVal = null;

		// The label must already exist in this field's menu; a missing label marks the mapping
		// invalid and gives no value.
		var menuItem = importData.ExistingDataLookup.MenuLookup.GetMenuItem(menuField.MenuID, enumValueMapping.MenuItemLabel);

		if (menuItem != null)
		{
			retVal = new MenuItemValue() {id = (uint)menuItem.Id};
			enumValueMapping.MarkAsManuallyMappedToValid();
		}
		else
		{
			enumValueMapping.MarkAsManuallyMappedToInvalid();
		}

		return retVal;
	}

	private MenuItemValue? ConvertAutoMappedValue(CTTReqIFEnumValueMapping? enumValueMapping, EnumValue value, CTTFieldDefinitionMenu menuField)
	{
		MenuItemValue? retVal = null;

		var label = value.ToIdentifier().DisplayText;

		var existingMenuItem = importData.ExistingDataLookup.MenuLookup.GetMenuItem(menuField.MenuID, label);

		//Map to existing menu item
		if (existingMenuItem != null)
		{
			enumValueMapping?.MarkAsAutoMappedToExisting();
			retVal = new MenuItemValue() {id = (uint)existingMenuItem.Id};
		}
		else
		//Create a new menu item
		{
			// This label-only value is returned whether or not the label passes the length check
			// below. An over-long label is only reported: to the field mapping log when there is
			// no value mapping, otherwise by marking the mapping invalid.
			retVal = new MenuItemValue() {label = label};
			var textLength = label.Length;

			if (textLength > 255)
			{
				if (enumValueMapping == null)
				{
					fieldMapping.FieldMappingLog.AddError($"Cannot automatically create a menu item with the name '{label}' because it is {textLength} characters. The maximum length for a menu item is {255} characters.");
				}
				else
				{
					enumValueMapping.MarkAsAutoMappedToInvalid();
				}
			}
			else
			{
				// Labels of 255 characters or fewer are registered as new items under this menu in
				// the import's meta objects, with uint.MaxValue as record id, and the mapping is
				// marked auto-mapped to new. A 300-character label takes the branch above instead.
				importData.MetaObjects.AddMenuItem(menuField.MenuID, new CTTMenuItem((RecordID)uint.MaxValue, label));
				enumValueMapping?.MarkAsAutoMappedToNew();
			}
		}

		return retVal;
	}

	#endregion
}
