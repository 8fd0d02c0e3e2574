/*
 * Stores a HALM project keyed by a string id, with its HALM types and import mappings; both lists
 * start empty, not null.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ReqIFExchange.Database.Models.HALM
{
    using MapModel = Mapping.CTTImportMappingModel;

    public class CTTHALMProjectModel
    {
        [Key]
        public string Id { get; set; }

        public List<CTTHALMTypeModel> HALMTypes { get; set; } = new List<CTTHALMTypeModel>();


        public List<MapModel> ImportMappings { get; set; } = new List<MapModel>();
    }
}
