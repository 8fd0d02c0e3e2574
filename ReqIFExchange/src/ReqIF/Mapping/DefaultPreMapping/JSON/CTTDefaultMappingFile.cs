/*
 * Shapes of the default mapping JSON file. There are three lists of field mappings (requirement,
 * document and link) and two lists of type mappings (object and link). Each entry pairs a ReqIF
 * name with a field code or type name. All lists start empty rather than null.
 */
using System.Collections.Generic;

namespace ReqIFExchange.ReqIF.Mapping.DefaultPreMapping.JSON
{
    public class CTTDefaultMappingFile
    {
        public List<CTTDefaultMappingField> RequirementFields { get; set; } = new List<CTTDefaultMappingField>();

        public List<CTTDefaultMappingField> DocumentFields { get; set; } = new List<CTTDefaultMappingField>();

        public List<CTTDefaultMappingField> LinkFields { get; set; } = new List<CTTDefaultMappingField>();

        public List<CTTDefaultMappingType> ObjectTypes { get; set; } = new List<CTTDefaultMappingType>();

        public List<CTTDefaultMappingType> LinkTypes { get; set; } = new List<CTTDefaultMappingType>();
    }

    public class CTTDefaultMappingField
    {
        public CTTDefaultMappingField(string reqIFName, string fieldCode, uint priority)
        {
            ReqIFName = reqIFName;
            // `HALMType` is already created by its property initializer before this body runs, so
            // setting `FieldCode` here cannot hit a null.
            HALMType.FieldCode = fieldCode;
            Priority = priority;
        }

        public string ReqIFName { get; set; }

        public CTTDefaultMappingHALMField HALMType { get; set; } = new CTTDefaultMappingHALMField();

        public uint Priority { get; set; }
    }

    public class CTTDefaultMappingHALMField
    {
        public string? FieldCode { get; set; }
    }

    public class CTTDefaultMappingType
    {
        public string ReqIFName { get; set; }

        public CTTDefaultMappingHALMType HALMType { get; set; } = new CTTDefaultMappingHALMType();
    }

    public class CTTDefaultMappingHALMType
    {
        public string? TypeName { get; set; }
    }
}
