/*
 * Wraps one ReqIF attribute value together with its field mapping and converts it into a PELROBEX
 * Field. CreateFieldValues walks a spec data object's attribute values. CreateFieldValue keeps
 * only those whose definition maps to a valid field definition, and converts each one at once. The
 * converted field is cached in fieldValue. SetAttributeValue clears that cache, and SetField
 * replaces it and drops the source. Status combines the parent's status with this value's own
 * conversion result.
 */
using System;
using System.Collections.Generic;
using PELROBEXDotNetCore.Fields;
using BelveNor.JsonTypes.RPC.Fields;
using ReqIFExchange.MetaObjects;
using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.ReqIF.Mapping;
using ReqIFExchange.ReqIF.Types;
using ReqIFExchange.ReqIF.Types.AttributeValueConverters;
using ReqIFSharp;
using Serilog;

namespace ReqIFExchange.ReqIF.MetaObjects;

/// <summary>
/// Responsible for tracking and communicating the source and translated
/// values of a ReqIF Attribute Value and its associated Field.
/// </summary>
public class CTTReqIFMetaFieldValue : CTTReqIFBaseMetaObject, ITTReqIFMetaFieldValue
{
    #region properties

    /// <summary>
    /// Any read throws, so code that asks meta objects for their entity type must not be handed a
    /// field value.
    /// </summary>
    public override PELROBEXDotNetCore.TableID HALMEntityType => throw new NotSupportedException("Perforce PELROBEX does not have a specific entity type for a field value. If we need this, we need to create a value for it.");

    public override string? ForeignTypeName => "AttributeValue";

    /// <summary>
    /// Identifies whether the source value was XHTMLText
    /// </summary>
    public bool IsXHTMLValue => attributeValue?.AttributeDefinition is AttributeDefinitionXHTML;

    /// <summary>
    /// Identifies whether the original XHTML string was successfully simplified to plain text
    /// for transmission to the associated field and stores that string value.
    /// </summary>
    public bool IsSimplified { get; set; }

    /// <summary>
    /// The original XHTML string.
    /// </summary>
    public string? OriginalXHTMLValue { get; set; }

    /// <summary>
    /// Identifies the location in the ReqIF source object of the value that was imported
    /// and converted to a field value.
    /// </summary>
    public CTTReqIFIdentifier AttributeDefinitionIdentifier => fieldMapping?.ReqIFAttribute?.Identifier;

    /// <summary>
    /// The core item that this field value will be set on
    /// </summary>
    public ITTMetaObjectWithFieldValues ParentMetaObject { get; set; }

    /// <summary>
    /// The parent's status wins unless it is Finished, in which case this value's own status shows.
    /// For example, a Failed parent with a Finished value reads Failed, and a Finished parent with
    /// a Failed value also reads Failed.
    /// </summary>
    public override ObjectStatus Status
    {
        get
        {
            ObjectStatus status = ParentMetaObject.Status;
            if (status == ObjectStatus.Finished)
            {
                status = internalMetaFieldStatus;
            }
            return status;
        }
        // Only the internal status is stored; the parent is never changed.
        set
        {
            internalMetaFieldStatus = value;
        }
    }

    #endregion

    #region constructors

    public CTTReqIFMetaFieldValue(AttributeValue attributeValue,
                                CTTReqIFFieldMapping fieldMapping,
                                ITTMetaObjectWithFieldValues parentMetaObject,
                                CTTReqIFImportData importData) : base(importData)
    {
        // fieldMapping must be assigned before SetAttributeValue, because the validation there
        // checks the value against it.
        this.fieldMapping = fieldMapping;
        this.ParentMetaObject = parentMetaObject;

        // Throws if the value or mapping is null or if their definitions differ. No conversion
        // happens here.
        SetAttributeValue(attributeValue);
    }

    #endregion

    public static IList<ITTMetaFieldValue> CreateFieldValues(
        CTTReqIFImportData importData,
        CTTReqIFSpecDataObject specDataObject,
        ITTMetaObjectWithFieldValues inParentMetaObject,
        ITTReqIFFieldMappingLookup fieldMappingLookup)
    {
        List<ITTMetaFieldValue> attributeMetaFieldValues = new List<ITTMetaFieldValue>();
        // Values without a valid mapping are skipped, so the result can be shorter than this list
        // or empty.
        IList<AttributeValue> attributeValues = specDataObject.GetAttributeValues();
        foreach (AttributeValue attValue in attributeValues)
        {
            ITTMetaFieldValue? metaFieldValue = CTTReqIFMetaFieldValue.CreateFieldValue(
                importData,
                attValue,
                inParentMetaObject,
                fieldMappingLookup
                );
            if( metaFieldValue != null )
            {
                attributeMetaFieldValues.Add(metaFieldValue);
            }
        }
        return attributeMetaFieldValues;
    }

    /// <summary>
    /// Factory method for generating a CTTReqIFMetaFieldValue from an AttributeValue
    /// </summary>
    /// <param name="inParentMetaObject"></param>
    /// <param name="attValue"></param>
    /// <returns></returns>
    public static ITTMetaFieldValue? CreateFieldValue(
        CTTReqIFImportData importData,
        AttributeValue attValue,
        ITTMetaObjectWithFieldValues inParentMetaObject,
        ITTReqIFFieldMappingLookup fieldMappingLookup)
    {
        ITTMetaFieldValue? result = null;
        // The lookup is keyed by the attribute definition's Identifier, the same key the
        // constructor's validation compares against.
        CTTReqIFFieldMapping? attributeDefinitionFieldMapping =
            fieldMappingLookup.GetMappingForReqIFDefinitionID(attValue.AttributeDefinition.Identifier);

        if (attributeDefinitionFieldMapping != null &&
            attributeDefinitionFieldMapping.IsMappedToValidFieldDefinition())
        {
            result = new CTTReqIFMetaFieldValue(
                attValue,
                attributeDefinitionFieldMapping,
                inParentMetaObject,
                importData);
            // Forces conversion now so that Status is settled at creation. The wrapper is returned
            // even if conversion failed, in which case GetField yields null.
            _ = result.GetField();
        }
        return result;
    }

    /// <summary>
    /// Null when there is no mapping.
    /// </summary>
    public CTTCompositeFieldIdentifier GetFieldIdentifier() => fieldMapping?.PELROBEXFieldIdentifier;

    #region ITTReqIFMetaFieldValue

    public AttributeValue? GetAttributeValue()
    {
        return attributeValue;
    }

    public void SetAttributeValue(AttributeValue? inValue)
    {
        // Validation runs before assignment, so a rejected value leaves the previous value and
        // cache untouched.
        ValidateAttributeValueAndFieldMapping(inValue, fieldMapping);
        this.attributeValue = inValue;
        // Clearing the cache makes the next GetField convert the new value.
        this.fieldValue = null;
    }

    private static void ValidateAttributeValueAndFieldMapping(AttributeValue attributeValue, CTTReqIFFieldMapping fieldMapping)
    {
        if( attributeValue == null )
        {
            throw new ArgumentNullException(nameof(attributeValue));
        }
        if( fieldMapping == null )
        {
            throw new ArgumentNullException(nameof(fieldMapping));
        }
        // The mapping's ReqIF attribute ID must equal the value's definition Identifier; otherwise
        // an ArgumentException is thrown.
        if( fieldMapping.ReqIFAttribute.ID != attributeValue.AttributeDefinition.Identifier)
        {
            throw new ArgumentException($"The provided fieldMapping's AttributeDefinition does not match the provided AttributeValue's AttributeDefinition", nameof(fieldMapping));
        }
    }

    public Field? GetField()
    {
        // A null result is not cached, so while the source remains, a failed conversion runs again
        // on every call.
        if( this.fieldValue == null &&
            this.attributeValue != null )
        {
            fieldValue = this.ConvertAttributeValueToField();
        }
        return fieldValue;
    }

    public void SetField(Field? inField)
    {
        fieldValue = inField;
        // Dropping the source stops GetField from converting over the set field, even when it was
        // set to null. After this, IsXHTMLValue reads false.
        attributeValue = null;
    }

    #endregion

    #region private methods

    protected Field? ConvertAttributeValueToField()
    {
        Field? result = null;
        // Without a mapped PELROBEX field or a source value, no converter runs, the result stays
        // null and the value is marked Failed.
        if (fieldMapping.PELROBEXField != null &&
            attributeValue != null)
        {
            ITTFieldDefinitionVisitor<Field>? converter = null;
            if (attributeValue is AttributeValueBoolean attributeValueBoolean)
            {
                converter = new CTTReqIFAttributeValueBooleanToFieldConverter(
                    attributeValueBoolean, ImportData.ValidationLog);
            }
            else if (attributeValue is AttributeValueDate attributeValueDate)
            {
                converter = new CTTReqIFAttributeValueDateToFieldConverter(
                    attributeValueDate, ImportData.ClientLocalization, ImportData.ValidationLog);
            }
            else if (attributeValue is AttributeValueEnumeration attributeValueEnumeration)
            {
                // The `as` cast passes null when the mapping is not a CTTReqIFEnumFieldMapping.
                converter = new CTTReqIFAttributeValueEnumerationToFieldConverter(
                    attributeValueEnumeration,
                    fieldMapping as CTTReqIFEnumFieldMapping,
                    ImportData);
            }
            else if (attributeValue is AttributeValueInteger attributeValueInteger)
            {
                converter = new CTTReqIFAttributeValueIntegerToFieldConverter(
                    attributeValueInteger, ImportData.ValidationLog);
            }
            else if (attributeValue is AttributeValueReal attributeValueReal)
            {
                converter = new CTTReqIFAttributeValueRealToFieldConverter(
                    attributeValueReal, ImportData.ValidationLog);
            }
            else if (attributeValue is AttributeValueString attributeValueString)
            {
                converter = new CTTReqIFAttributeValueStringToFieldConverter(
                    attributeValueString, ImportData.ValidationLog);
            }
            else if (attributeValue is AttributeValueXHTML attributeValueXHTML)
            {
                // The XHTML converter is also given the parent meta object.
                converter = new CTTReqIFAttributeValueXHTMLToFieldConverter(attributeValueXHTML, ImportData)
                {
                    MetaObject = this.ParentMetaObject,
                };
            }
            else
            {
                // An unrecognised value type is logged, and converter stays null.
                logger.Error("Missing AttributeValue converter for items of type {attributeValueType}.", attributeValue.GetType());
            }

            if (converter != null)
            {

                // The PELROBEX field definition picks how the converter builds the field, so one source
                // type can yield different field kinds.
                result = fieldMapping.PELROBEXField.Accept(converter);

                // Handle xhtml simplification results
                if (converter is CTTReqIFAttributeValueXHTMLToFieldConverter xhtmlToFieldConverter)
                {
                    // These are copied after Accept so they reflect this conversion.
                    this.IsSimplified = xhtmlToFieldConverter.IsSimplified;
                    this.OriginalXHTMLValue = xhtmlToFieldConverter.OriginalValue;
                }
            }
        }


        // A null result, whether from an unknown value type, a missing PELROBEX field or a failed
        // conversion, marks this value Failed.
        if (result == null)
        {
            // This goes through the Status setter, so the visible Status still depends on the
            // parent's status.
            Status = ObjectStatus.Failed;
        }
        else
        {
            Status = ObjectStatus.Finished;
        }

        return result;
    }

    #endregion

    #region private properties

    private static readonly ILogger logger = Serilog.Log.ForContext<CTTReqIFMetaFieldValue>();

    /// <summary>
    /// Read-only after construction, so every conversion and validation uses the mapping given to
    /// the constructor.
    /// </summary>
    private readonly CTTReqIFFieldMapping? fieldMapping;
    private AttributeValue? attributeValue;
    private Field? fieldValue;
    private ObjectStatus internalMetaFieldStatus;

    #endregion
}
