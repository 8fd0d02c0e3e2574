/*
 * Extension methods turn the server's deserialized reply types into core business objects: field
 * labels, field definitions, requirement types, link definitions, and menus with their items. Each
 * list converter projects its input in order into a new List, so entry i of the result comes from
 * entry i of the input. Menu conversion works downward: a menu list maps each menu, and each menu
 * maps its own items.
 */
using System.Collections.Generic;
using System.Linq;
using PELROBEXDotNetCore.Fields;
using PELROBEXDotNetCore.Fields.Menus;
using PELROBEXDotNetCore.Links;
using PELROBEXDotNetCore.RM;
using BelveNor.JsonTypes.RPC.Configs;
using BelveNor.JsonTypes.RPC.Fields;
using BelveNor.JsonTypes.RPC.Links;
using BelveNor.JsonTypes.RPC.RM;

namespace BelveNor.Adapters
{
	/// <summary>
	/// Turns server replies into the core business objects.
	/// </summary>
	public static class CTTBusinessObjectAdapters
	{
		public static IDictionary<string, string> ToBusinessObjects(this FieldLabels labels)
		{
			// A reply without labels gives an empty dictionary instead of null. Otherwise the
			// reply's own dictionary is returned, not a copy.
			return labels.labels ?? new Dictionary<string, string>();
		}

		public static List<CTTFieldDefinition> ToBusinessObjects(this IEnumerable<FieldDefinition> definitions)
		{
			return definitions.Select(ToFieldDefinition).ToList();
		}

		static CTTFieldDefinition ToFieldDefinition(FieldDefinition x)
		{
			// The composite identifier pairs the definition's table with its id and label.
			var id = new CTTCompositeFieldIdentifier(x.entityType, x.id, x.label);
			// The type text picks the concrete class, and any unlisted value, including
			// singleLineString and null, falls to the single-line string case. Only integer, real
			// and that default set MaxLength. Date adds includeTime, and both menu kinds add
			// menuID and multiSelect.
			return x.type switch
			{
				"boolean" => new CTTFieldDefinitionBoolean(id, x.code, x.label, x.longName, x.isCustom, x.isNotDisplayable, x.isEditable),
				"calculated" => new CTTFieldDefinitionCalculated(id, x.code, x.label, x.longName, x.isCustom, x.isNotDisplayable, x.isEditable),
				"date" => new CTTFieldDefinitionDate(id, x.code, x.label, x.longName, x.isCustom, x.isNotDisplayable, x.isEditable, x.includeTime),
				"integer" => new CTTFieldDefinitionInteger(id, x.code, x.label, x.longName, x.isCustom, x.isNotDisplayable, x.isEditable) { MaxLength = x.maxLength },
				"menu" => new CTTFieldDefinitionMenu(id, x.code, x.label, x.longName, x.isCustom, x.isNotDisplayable, x.isEditable, x.menuID, x.multiSelect),
				"userCustomerMenu" => new CTTFieldDefinitionUserCustomerMenu(id, x.code, x.label, x.longName, x.isCustom, x.isNotDisplayable, x.isEditable, x.menuID, x.multiSelect),
				"real" => new CTTFieldDefinitionReal(id, x.code, x.label, x.longName, x.isCustom, x.isNotDisplayable, x.isEditable) { MaxLength = x.maxLength },
				"multiLineString" => new CTTFieldDefinitionMultiLineString(id, x.code, x.label, x.longName, x.isCustom, x.isNotDisplayable, x.isEditable),
				"state" => new CTTFieldDefinitionStateAttribute(id, x.code, x.label, x.longName, x.isCustom, x.isNotDisplayable, x.isEditable),
				_ => new CTTFieldDefinitionSingleLineString(id, x.code, x.label, x.longName, x.isCustom, x.isNotDisplayable, x.isEditable) { MaxLength = x.maxLength }
			};
		}

		public static List<CTTRequirementType> ToBusinessObjects(this IEnumerable<RequirementType> types)
		{
			return types.Select(x => new CTTRequirementType(x.id, x.name)).ToList();
		}

		public static List<CTTPeerLinkDefinition> ToBusinessObjects(this IEnumerable<LinkDefinition> definitions)
		{
			// ParentChild definitions become CTTParentChildLinkDefinition and every other type a
			// plain peer definition. The linkableTypes integer is cast straight to the flag enum,
			// so its bits pass through unchanged.
			return definitions.Select(x => x.type == LinkType.ParentChild
				? new CTTParentChildLinkDefinition(x.id, x.name, x.description, (CTTPeerLinkDefinition.LinkableTypes)x.linkableTypes)
				: new CTTPeerLinkDefinition(x.id, x.name, x.description, (CTTPeerLinkDefinition.LinkableTypes)x.linkableTypes)).ToList();
		}

		public static List<CTTMenu> ToBusinessObjects(this IEnumerable<Menu> menus)
		{
			return menus.Select(x => x.ToBusinessObject()).ToList();
		}

		public static CTTMenu ToBusinessObject(this Menu menu)
		{
			// A menu whose items are null gets an empty item sequence.
			return new CTTMenu(menu.id, menu.name, (menu.items ?? new List<MenuItem>()).Select(x => x.ToBusinessObject()));
		}

		public static CTTMenuItem ToBusinessObject(this MenuItem item)
		{
			// An item with no id is given uint.MaxValue instead of 0.
			return new CTTMenuItem(item.id ?? uint.MaxValue, item.label);
		}
	}
}
