/*
 * Indexes the field mappings of one system table three ways: in insertion order, by ReqIF
 * attribute ID and by target system field ID. The field index allows one mapping per field. When a
 * second mapping claims a field, AddToPELROBEXFieldIndex picks a winner by default-mapping
 * priority and sets the loser's PELROBEXField to null. Each added mapping is subscribed to
 * PropertyChanged, so a later change to its target field re-runs that index update, using the old
 * value carried in PropertyChangedExtendedEventArgs.
 */
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Fields;
using ReqIFExchange.ReqIF.Types;
using System.ComponentModel;

namespace ReqIFExchange.ReqIF.Mapping
{
    public class CTTReqIFFieldMappingLookup : ITTReqIFFieldMappingLookup
    {
        private readonly List<CTTReqIFFieldMapping> fieldMappings = new();
        private readonly Dictionary<string, CTTReqIFFieldMapping> fieldMappingIDIndex = new();
        /// <summary>
        /// Holds at most one mapping per field ID. A mapping whose field has been cleared stays in
        /// the list and in the ID index.
        /// </summary>
        private readonly Dictionary<CTTCompositeFieldIdentifier, CTTReqIFFieldMapping> fieldMappingFieldDefinitionIndex = new();

        public CTTReqIFFieldMappingLookup(TableID fieldType)
        {
            PELROBEXFieldType = fieldType;
        }

        public IReadOnlyList<CTTReqIFFieldMapping> FieldMappings => fieldMappings;

        public TableID PELROBEXFieldType { get; private set; }

        public void AddFieldMapping(CTTReqIFFieldMapping fieldMapping)
        {
            fieldMappings.Add(fieldMapping);
            // A duplicate ReqIF attribute ID throws here, after the mapping has already been
            // appended to the list.
            fieldMappingIDIndex.Add(fieldMapping.ReqIFAttribute.ID, fieldMapping);
            AddToPELROBEXFieldIndex(fieldMapping);
            // The handler keeps the system-field index in step when a mapping's PELROBEXField is
            // changed later.
            fieldMapping.PropertyChanged += OnFieldMappingPropertyChanged;
        }

        public CTTReqIFFieldMapping? GetMappingForPELROBEXField(CTTFieldDefinition fieldDefinition)
        {
            // Matches on FieldID alone, so any definition with the same FieldID finds the mapping.
            fieldMappingFieldDefinitionIndex.TryGetValue(fieldDefinition.FieldID, out var mapping);
            return mapping;
        }

        public CTTReqIFFieldMapping? GetMappingForReqIFAttribute(CTTReqIFAttributeDefinition attributeDefinition)
        {
            return GetMappingForReqIFDefinitionID(attributeDefinition.ID);
        }

        public CTTReqIFFieldMapping? GetMappingForReqIFDefinitionID(string id)
        {
            fieldMappingIDIndex.TryGetValue(id, out var mapping);
            return mapping;
        }

        public virtual CTTReqIFFieldMapping AddNewFieldMapping(CTTReqIFAttributeDefinition reqIFAttribute, CTTFieldDefinition? pelrobexField, string mappingText, ITTPreMappingField? defaultMapping = null)
        {
            // RelatedDefaultMapping is set before AddFieldMapping because the clash resolution run
            // inside it reads that value.
            CTTReqIFFieldMapping newMapping = new(reqIFAttribute, pelrobexField, mappingText)
            {
                RelatedDefaultMapping = defaultMapping,
            };

            AddFieldMapping(newMapping);

            return newMapping;
        }

        /// <summary>
        /// Resolves a clash when two mappings target the same system field. The loser has its
        /// PELROBEXField set to null.
        /// </summary>
        private void AddToPELROBEXFieldIndex(CTTReqIFFieldMapping newMapping)
        {
            if (null != newMapping.PELROBEXField)
            {
                fieldMappingFieldDefinitionIndex.TryGetValue(newMapping.PELROBEXField.FieldID, out var existingPELROBEXMapping);
                // First claim on a field: index it and stop without any priority check.
                if (null == existingPELROBEXMapping)
                {
                    fieldMappingFieldDefinitionIndex.Add(newMapping.PELROBEXField.FieldID, newMapping);
                    return;
                }

                //To try and prevent unexpected behavior the PELROBEXField mappings are cleared or replaced based on the default mapping Priority.
                //If there are multiple default mappings with the same priority the first one wins.
                if (null != newMapping.RelatedDefaultMapping && !(existingPELROBEXMapping.RelatedDefaultMapping?.Priority > newMapping.RelatedDefaultMapping.Priority))
                {
                    // Clearing PELROBEXField raises PropertyChanged, which re-enters
                    // UpdatePELROBEXFieldIndex. Its old-value entry is not this mapping, so the index
                    // is left as is.
                    newMapping.PELROBEXField = null;
                    return;
                }

                // Reached when the new mapping has no default mapping, or both have one and the
                // existing Priority is greater. Example: existing 3, new 2, so the new one takes
                // the field. With existing 1 and new 2, or equal values, the new one was cleared
                // above instead.
                existingPELROBEXMapping.PELROBEXField = null;
                // Uses the indexer rather than Add because clearing the existing mapping's field
                // just above may already have removed this key through the change handler. The
                // indexer works either way.
                fieldMappingFieldDefinitionIndex[newMapping.PELROBEXField.FieldID] = newMapping;

                if (null == newMapping.RelatedDefaultMapping && null == existingPELROBEXMapping.RelatedDefaultMapping)
                {
                    // The warning goes on the losing mapping's log only when neither side has a
                    // default mapping. Default-driven replacements stay silent.
                    existingPELROBEXMapping.FieldMappingLog.AddWarning($"ReqIF AttributeDefinition will not be mapped to the {PELROBEXDotNetCore.Resources.PELROBEXProductName} '{newMapping.PELROBEXField.Label}' field  because another ReqIF AttributeDefinition is mapped to it.");
                }
            }
        }

        private void OnFieldMappingPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (sender is CTTReqIFFieldMapping sendingMapping)
            {
                // The literal must match the property name exactly. Plain PropertyChangedEventArgs
                // without an old value are ignored, so the index is not updated for them.
                if (e.PropertyName == "PELROBEXField")
                {
                    if(e is PropertyChangedExtendedEventArgs<CTTFieldDefinition?> castArgs)
                    {
                        UpdatePELROBEXFieldIndex(sendingMapping, castArgs.OldValue);
                    }
                }
            }
        }

        private void UpdatePELROBEXFieldIndex(CTTReqIFFieldMapping updatedMapping, CTTFieldDefinition? oldValue)
        {
            // A change that keeps the same FieldID, including null to null, does nothing.
            if (updatedMapping.PELROBEXField?.FieldID != oldValue?.FieldID)
            {
                if (null != oldValue)
                {
                    fieldMappingFieldDefinitionIndex.TryGetValue(oldValue.FieldID, out var mapping);
                    // Removes the old entry only while it still points at this mapping. Another
                    // mapping that won that field keeps its entry.
                    if (updatedMapping == mapping)
                    {
                        fieldMappingFieldDefinitionIndex.Remove(oldValue.FieldID);
                    }
                }

                if (null != updatedMapping.PELROBEXField)
                {
                    // The new target goes through the same clash resolution, so it may be refused
                    // and this mapping's field cleared again.
                    AddToPELROBEXFieldIndex(updatedMapping);
                }
            }
        }
    }
}
