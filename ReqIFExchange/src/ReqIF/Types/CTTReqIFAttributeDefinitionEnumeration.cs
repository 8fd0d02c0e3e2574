/*
 * Wraps an enumeration attribute definition together with a wrapper of its enumeration data type,
 * which holds the allowed values. Beyond the shared attribute behaviour, it exposes those values,
 * looks one up by identifier, and builds one default value mapping per value from optional
 * pre-mapping information. Its YAML record starts with an empty menu item list, and it may map
 * onto single-line string or menu fields.
 */
using System.Collections.Generic;
using PELROBEXDotNetCore.Fields;
using ReqIFExchange.ReqIF.Mapping;
using ReqIFExchange.ReqIF.Mapping.YAML;
using ReqIFExchange.ReqIF.Types.DataTypes;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types
{
    /// <summary>
    /// Class for ReqIF attribute Enumeration defined objects.
    /// </summary>
    /// <see cref="CTTReqIFAttributeDefinition" />
    public class CTTReqIFAttributeDefinitionEnumeration : CTTReqIFAttributeDefinition
    {
        private readonly CTTReqIFDataTypeDefinitionEnumeration dataTypeDefinition;

        public CTTReqIFAttributeDefinitionEnumeration(AttributeDefinitionEnumeration enumDefinition)
            : base(enumDefinition)
        {
            this.EnumDefinition = enumDefinition;
            // Built once from the definition's data type. GetEnumValue, GetEnumValues and
            // CreateDefaultValueMappings all read from this wrapper.
            this.dataTypeDefinition = new CTTReqIFDataTypeDefinitionEnumeration(enumDefinition.Type);
        }

        public override string ReqIFTypeName
        {
            get
            {
                return "Dropdown";
            }
        }

        /// <summary>
        /// Gets the enum definition.
        /// </summary>
        protected AttributeDefinitionEnumeration EnumDefinition { get; }           

        public override TRETURN AcceptVisitor<TRETURN>(ITTAttributeDefinitionVisitor<TRETURN> visitor)
        {
            return visitor.Visit(this);
        }

        public override bool CanMapToPELROBEXFieldType(CTTFieldDefinition pelrobexFieldDefinition)
        {
            EnumerationValidMappingVisitor visitor = new();
            return pelrobexFieldDefinition.Accept(visitor);
        }

        public CTTReqIFDataTypeDefinitionEnumerationValue GetEnumValue(string id)
        {
            return this.dataTypeDefinition.GetValue(id);
        }

        public IReadOnlyList<CTTReqIFDataTypeDefinitionEnumerationValue> GetEnumValues()
        {
            return this.dataTypeDefinition.Values;
        }

        public List<CTTReqIFEnumValueMapping> CreateDefaultValueMappings(ITTPreMappingField preMappingFieldInfo)
        {
            List<CTTReqIFEnumValueMapping> valueMappings = new();

            foreach (CTTReqIFDataTypeDefinitionEnumerationValue enumValue in this.dataTypeDefinition.Values)
            {
                // The mapped name falls back to an empty string when preMappingFieldInfo is null,
                // when no menu item is mapped for the value, or when that item's name is null. For
                // example, with values A and B where only A has a mapped item, A gets that item's
                // name and B gets an empty string.
                string mappedValue = preMappingFieldInfo?.GetMappedMenuItem(enumValue)?.HALMMenuItemName ?? string.Empty;
                valueMappings.Add(new CTTReqIFEnumValueMapping(enumValue, mappedValue));
            }

            return valueMappings;
        }

        protected override CTTAttributeDefinition CreateYAMLAttributeType()
        {
            // The menu item list starts empty rather than null. The base method then fills in the
            // shared fields on this record.
            return new CTTAttributeDefinition()
            {
                menuItemMapping = new List<CTTAttributeDefinitionEnumValue>()
            };
        }

        private class EnumerationValidMappingVisitor : CTTFieldDefinitionVisitor<bool>
        {
            public EnumerationValidMappingVisitor()
            {
                this.DefaultReturn = false;
            }

            public override bool Visit(CTTFieldDefinitionSingleLineString stringField)
            {
                return true;
            }

            public override bool Visit(CTTFieldDefinitionMenu menuField)
            {
                return true;
            }
        }
    }
}
