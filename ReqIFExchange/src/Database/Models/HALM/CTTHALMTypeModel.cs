/*
 * Stores one HALM type or field definition per project as an entity type plus a numeric sub id,
 * and rebuilds identifiers from those two values. The two constructors share the SubTypeId column:
 * a type identifier stores its subtype id and a field identifier stores its field id. The rebuild
 * goes through the single reverse table map, so a field built from the LinkDefinition table comes
 * back with ReqIFLinkFields.
 */
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Fields;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ReqIFExchange.Database.Models.HALM
{
    public class CTTHALMTypeModel
    {
        public CTTHALMTypeModel()
        {
        }

        public CTTHALMTypeModel(string projectUUID, CTTTypeIdentifier typeIdentifier)
        {
            EntityDbType = CTTHALMDbEntityTypeTools.GetDbEntityType(typeIdentifier);
            SubTypeId = (uint)(typeIdentifier.SubtypeID);
            HALMProjectId = projectUUID;
        }

        public CTTHALMTypeModel(string projectUUID, CTTCompositeFieldIdentifier fieldIdentifier)
        {
            EntityDbType = CTTHALMDbEntityTypeTools.GetDbEntityType(fieldIdentifier);
            SubTypeId = (uint)(fieldIdentifier.Id);
            HALMProjectId = projectUUID;
        }

        [Key]
        public uint Id { get; set; }

        public CTTHALMProjectModel HALMProject { get; set; }
        public string? HALMProjectId { get; set; }

        public CTTHALMDbEntityType EntityDbType { get; set; }

        public uint SubTypeId { get; set; }

        /// <summary>
        /// Not initialised, so it stays null unless it is assigned or loaded.
        /// </summary>
        public List<CTTHALMMenuItemModel> MenuItems { get; set; }


        public CTTTypeIdentifier GetTypeIdentifier()
        {
            return new CTTTypeIdentifier(CTTHALMDbEntityTypeTools.GetTableID(EntityDbType), (PELROBEXDotNetCore.Constants.RecordID)(SubTypeId));
        }

        public CTTCompositeFieldIdentifier GetFieldIdentifier()
        {
            return new CTTCompositeFieldIdentifier(CTTHALMDbEntityTypeTools.GetTableID(EntityDbType), (int)(SubTypeId));
        }

        /// <summary>
        /// Uses the loaded project's Id when available, otherwise the foreign key; Id is left out,
        /// so two unsaved instances with the same content hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(HALMProject?.Id ?? HALMProjectId, EntityDbType, SubTypeId);
        }
    }
}
