/*
 * Converts between the HALM table ID carried by type, field and item identifiers and the stored
 * entity type enum, and back again. There is one forward map per identifier kind because the same
 * table means different things: RequirementDocuments becomes DocumentType for a type identifier,
 * DocumentField for a field identifier and Document for an item identifier. A single reverse map
 * turns an entity type back into a table. Every lookup throws KeyNotFoundException for an unmapped
 * key instead of returning InvalidType. CTTHALMTypeModel uses these conversions to store
 * identifiers and rebuild them.
 */
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Fields;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ReqIFExchange.Database.Models.HALM
{
    public static class CTTHALMDbEntityTypeTools
    {
        /// <summary>
        /// Type identifiers carry the requirement type under the Subtypes table, so the reverse table
        /// must use the same table.
        /// </summary>
        private static readonly Dictionary<TableID, CTTHALMDbEntityType> TypeIdentifierToDbEntityType = 
            new Dictionary<TableID, CTTHALMDbEntityType>()
            {
                { TableID.RequirementDocuments, CTTHALMDbEntityType.DocumentType },
                { TableID.Subtypes, CTTHALMDbEntityType.RequirementType },
                { TableID.LinkDefinition, CTTHALMDbEntityType.LinkDefinition },
                { TableID.nodes, CTTHALMDbEntityType.DocumentNode },
                { TableID.Links, CTTHALMDbEntityType.Link }
            };

        /// <summary>
        /// Both the link definition table and the link field table map to LinkField, so this lookup
        /// is not one-to-one and the reverse map returns only TableID.ReqIFLinkFields.
        /// </summary>
        private static readonly Dictionary<TableID, CTTHALMDbEntityType> FieldIdentifierToDbEntityType =
            new Dictionary<TableID, CTTHALMDbEntityType>()
            {
                { TableID.RequirementDocuments, CTTHALMDbEntityType.DocumentField },
                { TableID.Requirements, CTTHALMDbEntityType.RequirementField },
                { TableID.LinkDefinition, CTTHALMDbEntityType.LinkField },
                { TableID.ReqIFLinkFields, CTTHALMDbEntityType.LinkField }
            };

        /// <summary>
        /// A link is recognised here by the link definition table, while the reverse map gives
        /// TableID.Links, so a round trip does not return the starting table.
        /// </summary>
        private static readonly Dictionary<TableID, CTTHALMDbEntityType> ItemIdentifierToDbEntityType =
            new Dictionary<TableID, CTTHALMDbEntityType>()
            {
                { TableID.RequirementDocuments, CTTHALMDbEntityType.Document },
                { TableID.Requirements, CTTHALMDbEntityType.Requirement },
                { TableID.LinkDefinition, CTTHALMDbEntityType.Link },
                { TableID.nodes, CTTHALMDbEntityType.DocumentNode }
            };

        /// <summary>
        /// One table per entity type; for a type identifier the round trip holds, e.g. Subtypes
        /// gives RequirementType and back gives Subtypes. Mapping InvalidType keeps GetTableID from
        /// throwing for it.
        /// </summary>
        private static readonly Dictionary<CTTHALMDbEntityType, TableID> HALMDbEntityTypeToTableID =
            new Dictionary<CTTHALMDbEntityType, TableID>()
            {
                { CTTHALMDbEntityType.DocumentType, TableID.RequirementDocuments },
                { CTTHALMDbEntityType.DocumentField, TableID.RequirementDocuments },
                { CTTHALMDbEntityType.Document, TableID.RequirementDocuments },

                { CTTHALMDbEntityType.DocumentNode, TableID.nodes },

                { CTTHALMDbEntityType.RequirementType, TableID.Subtypes },
                { CTTHALMDbEntityType.RequirementField, TableID.Requirements },
                { CTTHALMDbEntityType.Requirement, TableID.Requirements },

                { CTTHALMDbEntityType.LinkDefinition, TableID.LinkDefinition },
                { CTTHALMDbEntityType.LinkField, TableID.ReqIFLinkFields },
                { CTTHALMDbEntityType.Link, TableID.Links },

                { CTTHALMDbEntityType.InvalidType, TableID.INVALID_TABLE_ID }
            };

        /// <summary>
        /// Holds exactly the three entity types produced by the field-identifier map.
        /// </summary>
        private static readonly HashSet<CTTHALMDbEntityType> FieldRelatedDbEntityType =
            new HashSet<CTTHALMDbEntityType>()
            {
                CTTHALMDbEntityType.DocumentField,
                CTTHALMDbEntityType.LinkField,
                CTTHALMDbEntityType.RequirementField
            };

        public static CTTHALMDbEntityType GetDbEntityType(CTTTypeIdentifier typeIdentifier)
        {
            // The initial value is overwritten by TryGetValue and is returned only when the lookup
            // succeeds.
            CTTHALMDbEntityType halmDbEntityType = CTTHALMDbEntityType.InvalidType;
            // Only the identifier's table is looked up; the subtype id plays no part in the
            // result.
            if (!TypeIdentifierToDbEntityType.TryGetValue(typeIdentifier.EntityType, out halmDbEntityType))
            {
                // This message names the table, while the other two overloads print the whole
                // identifier.
                string message = $"Cannot convert {typeIdentifier.EntityType} to HALMDbEntityType.";
                throw new KeyNotFoundException(message);
            }
            return halmDbEntityType;
        }

        /// <summary>
        /// Resolves field identifiers through their own map, so a table can give a field type where
        /// a type identifier would give something else.
        /// </summary>
        public static CTTHALMDbEntityType GetDbEntityType(CTTCompositeFieldIdentifier fieldIdentifier)
        {
            CTTHALMDbEntityType halmDbEntityType = CTTHALMDbEntityType.InvalidType;
            if (!FieldIdentifierToDbEntityType.TryGetValue(fieldIdentifier.EntityType, out halmDbEntityType))
            {
                string message = $"Cannot convert {fieldIdentifier} to HALMDbEntityType.";
                throw new KeyNotFoundException(message);
            }
            return halmDbEntityType;
        }

        /// <summary>
        /// Item identifiers from the LinkDefinition table resolve to Link here.
        /// </summary>
        public static CTTHALMDbEntityType GetDbEntityType(CTTItemIdentifier itemIdentifier)
        {
            CTTHALMDbEntityType halmDbEntityType = CTTHALMDbEntityType.InvalidType;
            if (!ItemIdentifierToDbEntityType.TryGetValue(itemIdentifier.EntityType, out halmDbEntityType))
            {
                string message = $"Cannot convert {itemIdentifier} to HALMDbEntityType.";
                throw new KeyNotFoundException(message);
            }
            return halmDbEntityType;
        }

        public static TableID GetTableID(CTTHALMDbEntityType dbEntityType)
        {
            // The 0 is only a placeholder that TryGetValue overwrites.
            TableID tableId = 0;

            // Throws only for enum values missing from the reverse map, which includes
            // InvalidType.
            if (!HALMDbEntityTypeToTableID.TryGetValue(dbEntityType, out tableId))
            {
                string message = $"Cannot convert {dbEntityType} to TableID.";
                throw new KeyNotFoundException(message);
            }
            return tableId;
        }

        /// <summary>
        /// True only for DocumentField, LinkField and RequirementField.
        /// </summary>
        public static bool IsFieldDbEntityType(CTTHALMDbEntityType dbEntityType)
        {
            return FieldRelatedDbEntityType.Contains(dbEntityType);
        }
    }
}
