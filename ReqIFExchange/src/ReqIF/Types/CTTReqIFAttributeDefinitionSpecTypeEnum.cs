/*
 * Represents the set of specification types as one enumeration attribute definition, so a
 * specification's type can be carried as an ordinary enum attribute value. The constructor builds
 * a ReqIFSharp enumeration datatype with one value per specification type. CreateAttributeValue
 * later picks the matching value for a given type, using the same derived identifier to find it.
 */
using System;

namespace ReqIFExchange.ReqIF.Types
{
	using ReqIFSharp;
	using System.Collections.Generic;
	using System.Linq;

	public class CTTReqIFAttributeDefinitionSpecTypeEnum : CTTReqIFAttributeDefinitionEnumeration

	{
		public const string SpecTypeFieldDataTypeIdentifier = "ReqIFSpecificationTypeEnumDataType";
		public const string SpecTypeFieldAttrDefIdentifier  = "ReqIFSpecificationTypeAttributeDefinition";
		public const string SpecTypeFieldAttrDefLongName    = "ReqIF Specification Type";
		public CTTReqIFAttributeDefinitionSpecTypeEnum(IReadOnlyList<CTTReqIFSpecificationType> specificationTypes) : base(CreateAttributeDefinitionEnumeration(specificationTypes))
		{
		}
		/// <summary>
		/// Appends a fixed suffix to the type ID, e.g. "ST-1" becomes "ST-1AsEnumValue"; both
		/// building the enum and looking values up rely on this exact form.
		/// </summary>
		public static string GetEnumValueIdentifier(CTTReqIFSpecificationType specType)
		{
			return specType.ID+"AsEnumValue";
		}

		public static AttributeValue CreateAttributeValue(CTTReqIFSpecificationType specificationType, CTTReqIFAttributeDefinition attributeDefinition)
		{
			// Only a definition built by this class carries the enumeration needed here; any other
			// definition raises ArgumentException.
			var specTypeAttrDef = attributeDefinition as CTTReqIFAttributeDefinitionSpecTypeEnum ??
								  throw new ArgumentException("Expected an CTTReqIFAttributeDefinitionSpecTypeEnum",
									  nameof(attributeDefinition));
			// Get the EnumValue by its identifier
			EnumValue enumValue = specTypeAttrDef.EnumDefinition.Type.SpecifiedValues.Find(x=>x.Identifier == GetEnumValueIdentifier(specificationType));
			// The new value points to the same definition in all three definition slots and holds
			// a single entry, in line with IsMultiValued = false.
			var enumValueWithAttributeSpecificValues = new AttributeValueEnumeration()
			{
				OwningDefinition = specTypeAttrDef.EnumDefinition,
				AttributeDefinition = specTypeAttrDef.EnumDefinition,
				Definition = specTypeAttrDef.EnumDefinition,
			};
			enumValueWithAttributeSpecificValues.Values.Add(enumValue);
			return enumValueWithAttributeSpecificValues;

		}

		private static AttributeDefinitionEnumeration CreateAttributeDefinitionEnumeration(IReadOnlyList<CTTReqIFSpecificationType> specificationTypes)
		{
			AttributeDefinitionEnumeration result = null;
			// A null list leaves the result null, and that null is what the base constructor
			// receives.
			if (specificationTypes != null)
			{
				DatatypeDefinitionEnumeration dataTypeDefEnum = new DatatypeDefinitionEnumeration 
				{ 
					Identifier = SpecTypeFieldDataTypeIdentifier, 
				};
				// Values are ordered by display text, so the enum lists types alphabetically
				// rather than in file order; each LastChange is converted to a UTC DateTime.
				dataTypeDefEnum.SpecifiedValues.AddRange(specificationTypes.OrderBy(x=>x.Identifier.DisplayText)
					.Select(x=> new EnumValue()
				{
					Identifier = GetEnumValueIdentifier(x), 
					LastChange = x.LastChange.UtcDateTime, 
					DataTpeDefEnum =  dataTypeDefEnum, 
					LongName = x.Identifier.DisplayText, 
				}));

				result = new AttributeDefinitionEnumeration
				{
					Identifier = SpecTypeFieldAttrDefIdentifier, 
					DatatypeDefinition = dataTypeDefEnum, 
					IsMultiValued = false, 
					LongName = SpecTypeFieldAttrDefLongName, 
					Type = dataTypeDefEnum, 
					IsEditable = true,
				};
			}
			return result;
		}
	}
}
