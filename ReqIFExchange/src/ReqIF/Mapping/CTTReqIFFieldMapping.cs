using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using PELROBEXDotNetCore.Fields;
using ReqIFExchange.ReqIF.Mapping.YAML;
using ReqIFExchange.ReqIF.Types;

namespace ReqIFExchange.ReqIF.Mapping
{
    /// <summary>
    /// Pairs one ReqIF attribute with an PELROBEX field and raises PropertyChanged with old and new
    /// values whenever either side or the default mapping changes.
    /// </summary>
    public class CTTReqIFFieldMapping : INotifyPropertyChanged
    {
        /// <summary>
        /// The PELROBEX field may be null when nothing suitable was found; the mapping text is kept
        /// separately so the user's spelling survives.
        /// </summary>
        public CTTReqIFFieldMapping(CTTReqIFAttributeDefinition reqIFAttribute, CTTFieldDefinition pelrobexField, string mappingText = null)
        {
            this.ReqIFAttribute = reqIFAttribute;
            this.PELROBEXField = pelrobexField;
            this.ProvidedMappingText = mappingText;
        }

        private CTTReqIFAttributeDefinition reqIFAttribute;
        /// <summary>
        /// The ReqIF attribute that we are mapping to our PELROBEX field.
        /// </summary>
        public CTTReqIFAttributeDefinition ReqIFAttribute
        {
            get { return this.reqIFAttribute; }
            private set
            {
                this.SetField(ref this.reqIFAttribute, value);
            }
        }

        private CTTFieldDefinition pelrobexField;
        /// <summary>
        /// The PELROBEX field that the provided <see cref="ReqIFAttribute"/> is mapping to.
        /// This can be <see langword="null"/> if there was no appropriate PELROBEX field.
        /// </summary>
        public CTTFieldDefinition PELROBEXField
        {
            get { return this.pelrobexField; }
            set
            {
                this.SetField(ref this.pelrobexField, value);
            }
        }

        /// <summary>
        /// The text the user provided as a mapping for this item. This may be different from our PELROBEX
        /// field definition's value based on case sensitivity and other factors.
        /// </summary>
        public string ProvidedMappingText
        {
            // Falls back to the PELROBEX field code only when no text came from the mapping file, so a
            // mapped field with no file text still reports a mapping.
            get
            {
                var mapping = this.mappingTextFromMappingFile;
                if (string.IsNullOrWhiteSpace(mapping) && this.IsMappedToFieldDefinition())
                {
                    // The field code is cast to string here, so its value must convert to the text
                    // form that the user would type.
                    mapping = (string)this.PELROBEXField.FieldCode;
                }
                return mapping;
            }
            private set
            {
                this.mappingTextFromMappingFile = value;
            }
        }

        /// <summary>
        /// Null whenever no PELROBEX field is mapped, rather than throwing.
        /// </summary>
        public CTTCompositeFieldIdentifier PELROBEXFieldIdentifier => this.PELROBEXField?.FieldID;

        private ITTPreMappingField relatedDefaultMapping;
        /// <summary>
        /// The table of defaults that we were referring to when we created this field. This is
        /// used when creating our YAML settings file.
        /// </summary>
        public ITTPreMappingField RelatedDefaultMapping
        {
            get { return this.relatedDefaultMapping; }
            set
            {
                this.SetField(ref this.relatedDefaultMapping, value);
            }
        }

        public CTTReqIFLog FieldMappingLog { get; } = new CTTReqIFLog();

        /// <summary>
        /// A field counts as valid only if it is mapped and its log holds nothing above severity 1,
        /// so warnings of that level still pass but anything higher fails it.
        /// </summary>
        public bool IsMappedToValidFieldDefinition()
        {
            return this.IsMappedToFieldDefinition() && this.FieldMappingLog.GetHighestSeverity() <= CTTReqIFLogMessage.CTTLogLevel.Warning;
        }

        public bool IsMappedToFieldDefinition()
        {
            return this.PELROBEXField != null;
        }

        /// <summary>
        /// Uses ProvidedMappingText, so a mapped PELROBEX field alone counts as an attempt even when the
        /// user typed nothing.
        /// </summary>
        public bool DidUserAttemptToMap()
        {
            return !String.IsNullOrEmpty(this.ProvidedMappingText);
        }

        /// <summary>
        /// The document type mapping is recognised by a fixed ReqIF identifier rather than by its
        /// type.
        /// </summary>
        public bool IsSpecialDocumentTypeMapping() =>
            this.ReqIFAttribute.Identifier.ReqIFID == "ReqIFSpecificationTypeAttributeDefinition";

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the ReqIF side as is, then lets the attribute's own type pick how the PELROBEX side is
        /// written through the visitor.
        /// </summary>
        public ITTAttributeDefinition GetSerializationData()
        {
            // Subclasses override CreateSerializationType to return a more specific YAML type,
            // which callers then cast back.
            ITTAttributeDefinition attributeDefinition = this.CreateSerializationType();
            attributeDefinition.reqifID = this.ReqIFAttribute.ID;
            attributeDefinition.reqifName = this.ReqIFAttribute.LongName;
            attributeDefinition.reqifDescription = this.ReqIFAttribute.Description;
            attributeDefinition.reqifType = this.ReqIFAttribute.ReqIFTypeName;
            var visitor = new CTTReqIFHALMMappingFactory(this.PELROBEXField, this);
            attributeDefinition.HALMMapping = this.ReqIFAttribute.AcceptVisitor(visitor);
            return attributeDefinition;
        }

        public override string ToString()
        {
            // Falls back from name to description to identifier so that ToString never throws,
            // even with no ReqIF attribute.
            var reqIFName = this.ReqIFAttribute?.LongName ?? this.ReqIFAttribute?.Description ?? this.ReqIFAttribute?.Identifier?.ReqIFID ?? "<Null ReqIF Att>";
            return $"[{reqIFName}] <=> {this.PELROBEXField?.Label}";
        }

        protected virtual ITTAttributeDefinition CreateSerializationType()
        {
            return new CTTAttributeDefinition();
        }

        protected virtual void OnPropertyChanged<T>(T oldValue, T newValue,
            [CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this,
                new PropertyChangedExtendedEventArgs<T>(propertyName, oldValue, newValue));
        }

        private string mappingTextFromMappingFile;

        private bool SetField<T>(ref T field, T value,
            [CallerMemberName]string propertyName = null)
        {
            // Equal values raise no event, so listeners only hear real changes.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            var oldValue = field;
            field = value;
            OnPropertyChanged(oldValue, value, propertyName);
            return true;
        }

        /// <summary>
        /// Visits the current <see cref="ReqIFAttribute"/> and <see cref="PELROBEXField"/>, seeking
        /// more specific information about the mapping so that more specialized YAML mapping
        /// information can be saved that goes beyond the description.
        /// </summary>
        private class CTTReqIFHALMMappingFactory : ITTAttributeDefinitionVisitor<CTTALMField>
        {
            private readonly CTTFieldDefinition fieldDefinition;
            private readonly CTTReqIFFieldMapping fieldMapping;

            public CTTReqIFHALMMappingFactory(CTTFieldDefinition fieldDefinition, CTTReqIFFieldMapping fieldMapping)
            {
                this.fieldDefinition = fieldDefinition;
                this.fieldMapping = fieldMapping;
            }

            /// <summary>
            /// Every attribute type except enumerations writes just the field code.
            /// </summary>
            public CTTALMField Visit(CTTReqIFAttributeDefinitionBoolean boolDefinition)
            {
                return this.GetBasicField();
            }

            public CTTALMField Visit(CTTReqIFAttributeDefinitionDate dateDefinition)
            {
                return this.GetBasicField();
            }

            public CTTALMField Visit(CTTReqIFAttributeDefinitionEnumeration enumDefinition)
            {
                // Enumerations also record whether unmapped values should be created or mapped
                // automatically; this defaults to false unless the mapping is an enum mapping.
                var field = new CTTALMField
                {
                    fieldCode = this.GetFieldCode(),
                    createOrMapUnmappedMenuItems = false
                };
                if (this.fieldMapping is CTTReqIFEnumFieldMapping enumMapping)
                {
                    field.createOrMapUnmappedMenuItems = enumMapping.CreateOrMapUnmappedValues;
                }
                return field;
            }

            public CTTALMField Visit(CTTReqIFAttributeDefinitionInteger intDefinition)
            {
                return this.GetBasicField();
            }

            public CTTALMField Visit(CTTReqIFAttributeDefinitionReal realDefinition)
            {
                return this.GetBasicField();
            }

            public CTTALMField Visit(CTTReqIFAttributeDefinitionString stringDefinition)
            {
                return this.GetBasicField();
            }

            public CTTALMField Visit(CTTReqIFAttributeDefinitionXHTML xhtmlDefinition)
            {
                return this.GetBasicField();
            }

            private string GetFieldCode()
            {
                // An unmapped field is written as an empty field code, never as null.
                return (string)(this.fieldDefinition?.FieldCode ?? string.Empty);
            }

            private CTTALMField GetBasicField()
            {
                return new CTTALMField
                {
                    fieldCode = this.GetFieldCode()
                };
            }
        }
    }
}
