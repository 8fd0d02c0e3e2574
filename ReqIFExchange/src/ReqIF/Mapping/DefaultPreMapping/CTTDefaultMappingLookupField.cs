/*
 * Default pre-mapping field that wraps a fixed field definition and priority. The field code and
 * the enum flag are read from that definition. It never auto-maps enums and returns no menu item
 * for any enumeration value.
 */
using PELROBEXDotNetCore.Fields;
using ReqIFExchange.ReqIF.Types.DataTypes;

namespace ReqIFExchange.ReqIF.Mapping.DefaultPreMapping
{
    public class CTTDefaultMappingLookupField : ITTPreMappingField
    {
        private readonly CTTFieldDefinition fieldDefinition;
        public CTTDefaultMappingLookupField(CTTFieldDefinition fieldDefinition, uint priority)
        {
            this.fieldDefinition = fieldDefinition;
            Priority = priority;
        }

        /// <inheritdoc />
        public string? HALMFieldCode => GetPELROBEXFieldDefinition().FieldCode;

        /// <inheritdoc />
        public uint Priority { get; }

        /// <inheritdoc />
        public bool IsEnumAutoMapped => false;

        /// <inheritdoc />
        public bool IsEnumMapping => GetPELROBEXFieldDefinition() is CTTFieldDefinitionMenu;


        /// <inheritdoc />
        public CTTFieldDefinition GetPELROBEXFieldDefinition()
        {
            return fieldDefinition;
        }

        /// <inheritdoc />
        public ITTPreMappingFieldEnumValue? GetMappedMenuItem(CTTReqIFDataTypeDefinitionEnumerationValue enumValue)
        {
            // Always null, so each enumeration value is left without a mapped menu item.
            return null;
        }
    }
}
