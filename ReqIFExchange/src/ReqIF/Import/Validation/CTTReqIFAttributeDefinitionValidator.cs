/*
 * Checks one mapping between a ReqIF attribute definition and a server field, recording problems
 * on the mapping itself rather than returning a result. ProcessAttribute runs five checks in a
 * fixed order: the read-only flag, date fields without time, string length, type compatibility and
 * enumeration values. The first four only add warnings or an error to the mapping's field mapping
 * log; the enumeration check instead marks each value mapping valid or invalid by looking its menu
 * item up through the server data lookup. Every check does nothing when the mapping is null, so an
 * unmapped attribute passes silently.
 */
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Fields;
using PELROBEXDotNetCore.Extensions;
using ReqIFExchange.ReqIF.Mapping;
using ReqIFExchange.ReqIF.Types;
using ReqIFExchange.RPC;
namespace ReqIFExchange.ReqIF.Import.Validation
{
    /// <summary>
    /// Handles validation logic for ReqIF Attribute Definitions.
    /// </summary>
    public class CTTReqIFAttributeDefinitionValidator
    {
        /// <summary>
        /// Used only by the enumeration check, to find menu items on the target server.
        /// </summary>
        readonly CTTServerDataLookup serverDataLookup;

        /// <summary>
        /// Creates a new instance of this validator.
        /// </summary>
        /// <param name="serverDataLookup">
        /// Provides lookup of field and menu data from 
        /// the target PELROBEX server. 
        /// </param>
        public CTTReqIFAttributeDefinitionValidator(CTTServerDataLookup serverDataLookup)
        {
            this.serverDataLookup = serverDataLookup;
        }

        /// <summary>
        /// Processes the incoming ReqIF <see cref="CTTReqIFAttributeDefinition"/> and 
        /// validates the <see cref="CTTReqIFFieldMapping"/> between it and any 
        /// mapped PELROBEX field. 
        /// </summary>
        /// <param name="attributeDefinition">A ReqIF Attribute Definition.</param>
        /// <param name="fieldMapping">
        /// A Mapping object between a ReqIF Attribute Definition and an 
        /// PELROBEX field. 
        /// </param>
        public void ProcessAttribute(CTTReqIFAttributeDefinition attributeDefinition, CTTReqIFFieldMapping fieldMapping)
        {
            // Each check tests its own preconditions and none returns early for the others, so a
            // warning from one does not stop the later checks; all five run on every call.
            ValidateNonEditableFieldFlag(attributeDefinition, fieldMapping);
            ValidateDateLosingTimeMapping(fieldMapping);
            ValidateStringMappedToShorterString(fieldMapping);
            ValidateAttributeCanMapToPELROBEXField(fieldMapping);
            ValidateEnumerationMapping(attributeDefinition, fieldMapping);
        }

        private void ValidateNonEditableFieldFlag(CTTReqIFAttributeDefinition attributeDefinition, CTTReqIFFieldMapping fieldMapping)
        {
            // The read-only flag is taken from the passed attribute definition, while the later
            // checks read fieldMapping.ReqIFAttribute; an unmapped read-only attribute gets no
            // warning.
            if (!attributeDefinition.IsEditable && (fieldMapping != null))
            {
                fieldMapping.FieldMappingLog.AddWarning($"ReqIF '{attributeDefinition.DisplayName}' AttributeDefinition is set to read only. This setting will be ignored.");
            }
        }

        private void ValidateDateLosingTimeMapping(CTTReqIFFieldMapping fieldMapping)
        {
            if (fieldMapping != null)
            {
                if (fieldMapping.ReqIFAttribute is CTTReqIFAttributeDefinitionDate)
                {
                    // The "as" cast yields null for non-date PELROBEX fields, so a date attribute
                    // mapped to another field type is left to the type-compatibility check.
                    var dateField = fieldMapping.PELROBEXField as CTTFieldDefinitionDate;

                    // A target date field that stores time gets no message; only a date-only field
                    // triggers the warning that the time part is dropped.
                    if ((dateField != null) && !dateField.IncludeTime)
                    {
                        fieldMapping.FieldMappingLog.AddWarning($"ReqIF '{fieldMapping.ReqIFAttribute.DisplayName}' AttributeDefinition is mapped to the {Resources.PELROBEXProductName} '{dateField.GetFieldTypeName()}' {dateField.Label} field. Time will not be included in the value.");
                    }
                }
            }
        }

        private void ValidateStringMappedToShorterString(CTTReqIFFieldMapping fieldMapping)
        {
            if (fieldMapping != null)
            {
                if (fieldMapping.ReqIFAttribute is CTTReqIFAttributeDefinitionString reqIFStringDefinition)
                {
                    if (fieldMapping.PELROBEXField is CTTFieldDefinitionSingleLineString pelrobexStringField)
                    {
                        // Compares declared maximum lengths, not actual values: a ReqIF limit of
                        // 255 against a field limit of 80 warns, while 80 against 80 does not.
                        if (reqIFStringDefinition.MaxLength > pelrobexStringField.MaxLength)
                        {
                            fieldMapping.FieldMappingLog.AddWarning($"ReqIF '{fieldMapping.ReqIFAttribute.DisplayName}' AttributeDefinition is mapped to the {Resources.PELROBEXProductName} '{pelrobexStringField.Label}' {pelrobexStringField.GetFieldTypeName()} field, which has a shorter maximum length.");
                        }
                    }
                }
            }
        }

        private void ValidateAttributeCanMapToPELROBEXField(CTTReqIFFieldMapping fieldMapping)
        {
            if (fieldMapping != null)
            {
                // A mapping without a target field is skipped; an incompatible pairing is logged
                // as an error, unlike the other checks here, which add warnings.
                if (fieldMapping.PELROBEXField != null)
                {
                    if (!fieldMapping.ReqIFAttribute.CanMapToPELROBEXFieldType(fieldMapping.PELROBEXField))
                    {
                        fieldMapping.FieldMappingLog.AddError($"ReqIF '{fieldMapping.ReqIFAttribute.DisplayName}' AttributeDefinition cannot be mapped to {Resources.PELROBEXProductName} '{fieldMapping.PELROBEXField.Label}' {fieldMapping.PELROBEXField.GetFieldTypeName()} field.");
                    }
                }
            }
        }

        private void ValidateEnumerationMapping(CTTReqIFAttributeDefinition attributeDefinition, CTTReqIFFieldMapping fieldMapping)
        {
            if (fieldMapping != null)
            {
                // Value mappings are only examined when IsMappedToValidFieldDefinition holds for
                // this mapping.
                if (fieldMapping.IsMappedToValidFieldDefinition())
                {
                    var enumMapping = fieldMapping as CTTReqIFEnumFieldMapping;
                    var enumAttribute = attributeDefinition as CTTReqIFAttributeDefinitionEnumeration;

                    // Both casts must succeed: a non-enumeration attribute or a mapping that is
                    // not an enum mapping leaves every value mapping untouched.
                    if (enumAttribute != null && enumMapping != null)
                    {
                        // Only menu fields have items to match against; any other field type skips
                        // the loop.
                        if (enumMapping.PELROBEXField is CTTFieldDefinitionMenu menuField)
                        {
                            foreach (var valueMapping in enumMapping.ValueMappings.Mappings)
                            {
                                // Value mappings with blank labels are skipped and keep whatever
                                // mark they already had.
                                if (!string.IsNullOrWhiteSpace(valueMapping.MenuItemLabel))
                                {
                                    // The label is looked up within the field's own menu by its
                                    // MenuID; a null result means that menu has no item with this
                                    // label, so the value mapping is marked invalid.
                                    var menuItem = serverDataLookup.MenuLookup.GetMenuItem(menuField.MenuID, valueMapping.MenuItemLabel);

                                    if (menuItem == null)
                                    {
                                        valueMapping.MarkAsManuallyMappedToInvalid();
                                    }
                                    else
                                    {
                                        valueMapping.MarkAsManuallyMappedToValid();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
