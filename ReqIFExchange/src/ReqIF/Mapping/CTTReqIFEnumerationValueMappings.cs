/*
 * Holds the value mappings of one enumeration, keyed by ReqIF enum value ID, and turns them into
 * YAML serialization records. GetMapping returns null for an unknown ID instead of throwing.
 */
using ReqIFExchange.ReqIF.Mapping.YAML;
using ReqIFExchange.ReqIF.Types.DataTypes;

namespace ReqIFExchange.ReqIF.Mapping
{
    public class CTTReqIFEnumerationValueMappings
    {
        private readonly Dictionary<string, CTTReqIFEnumValueMapping> valueMappings = new();

        public ICollection<CTTReqIFEnumValueMapping> Mappings => valueMappings.Values;

        public void AddValueMapping(CTTReqIFEnumValueMapping newMapping)
        {
            // A second mapping with the same ID throws ArgumentException from Dictionary.Add. In
            // AddValueMappings, the earlier items of that batch stay added.
            valueMappings.Add(newMapping.EnumValue.ID, newMapping);
        }

        public void AddValueMappings(ICollection<CTTReqIFEnumValueMapping> newMappings)
        {
            foreach(CTTReqIFEnumValueMapping mapping in newMappings)
            {
                AddValueMapping(mapping);
            }
        }

        public CTTReqIFEnumValueMapping? GetMapping(string enumValueID)
        {
            valueMappings.TryGetValue(enumValueID, out CTTReqIFEnumValueMapping? rtnValue);
            return rtnValue;
        }

        /// <summary>
        /// Each record carries the menu item label as the target name, plus the ReqIF long name, ID
        /// and description. The records come in the dictionary's enumeration order.
        /// </summary>
        public List<CTTAttributeDefinitionEnumValue> GetSerializationData()
        {
            List<CTTAttributeDefinitionEnumValue> rtnData = new();

            foreach(var mapping in valueMappings.Values)
            {
                CTTAttributeDefinitionEnumValue serializationData = new()
                {
                    HALMMapping = new CTTALMMenuItem() 
                    {
                        menuItemName = mapping.MenuItemLabel
                    },
                    reqifName = mapping.EnumValue.LongName,
                    reqifID = mapping.EnumValue.ID,
                    reqifDescription = mapping.EnumValue.Description,
                };

                rtnData.Add(serializationData);
            }
            return rtnData;
        }
    }
}
