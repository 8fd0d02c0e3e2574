using PELROBEXDotNetCore.Fields;
using ReqIFExchange.ReqIF.Types.DataTypes;

namespace ReqIFExchange.ReqIF.Mapping
{
    public interface ITTPreMappingField
    {
        string HALMFieldCode { get; }
        /// <summary>
        /// Unsigned, so no priority is below zero.
        /// </summary>
        uint Priority { get; }
        bool IsEnumMapping { get; }
        /// <summary>
        /// Returns true if the enumeration values for the target field are to be mapped using the local name
        /// of each dynamic enumeration.
        /// </summary>
        bool IsEnumAutoMapped { get; }

        CTTFieldDefinition GetPELROBEXFieldDefinition();

        /// <summary>
        /// Maps one ReqIF enumeration value to a target menu item, exposed through
        /// HALMMenuItemName.
        /// </summary>
        ITTPreMappingFieldEnumValue GetMappedMenuItem(CTTReqIFDataTypeDefinitionEnumerationValue enumValue);
    }
}
