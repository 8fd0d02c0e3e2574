/*
 * Base for the typed wrappers around a ReqIFSharp attribute definition. It keeps the wrapped
 * definition so it can read and write its editable flag. It builds the YAML record in two steps: a
 * subclass hook creates the record, then this class fills in the shared fields. Subclasses supply
 * the type name, accept attribute visitors, and decide which field definition kinds they may map
 * onto.
 */
using PELROBEXDotNetCore.Fields;
using ReqIFExchange.ReqIF.Mapping.YAML;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types
{
    /// <summary>
    /// Base class for all attribute definition objects.
    /// </summary>
    /// <see cref="CTTReqIFAttributeDefinitionXHTML"/>
    /// <see cref="CTTReqIFAttributeDefinitionString"/>
    /// <see cref="CTTReqIFAttributeDefinitionReal"/>
    /// <see cref="CTTReqIFAttributeDefinitionInteger"/>
    /// <see cref="CTTReqIFAttributeDefinitionEnumeration"/>
    /// <see cref="CTTReqIFAttributeDefinitionDate"/>
    /// <see cref="CTTReqIFAttributeDefinitionBoolean"/>
    public abstract class CTTReqIFAttributeDefinition : CTTReqIFObject
    {
        private readonly AttributeDefinition attributeDefinition;

        public CTTReqIFAttributeDefinition(AttributeDefinition attributeDefinition)
            : base(attributeDefinition)
        {
            this.attributeDefinition = attributeDefinition;
        }

        public abstract string ReqIFTypeName { get; }

        public bool IsEditable
        {
            get
            {
                // An unspecified flag counts as editable. The stored IsEditable is only read once
                // IsEditableSpecified is set.
                bool isEditable = true;
                if (this.attributeDefinition.IsEditableSpecified)
                {
                    isEditable = this.attributeDefinition.IsEditable;
                }

                return isEditable;
            }
            set
            {
                // Marks the flag as specified so the getter reads the new value instead of falling
                // back to true.
                this.attributeDefinition.IsEditableSpecified = true;
                this.attributeDefinition.IsEditable = value;
            }
        }

        public CTTAttributeDefinition GetYAMLSerializationData()
        {
            // The subclass hook runs first, so anything it pre-fills (such as the enumeration's
            // empty menu item list) is kept. The four fields below are then set, with reqifType
            // taken from the subclass, for example Decimal for a Real attribute.
            CTTAttributeDefinition yamlAttDef = this.CreateYAMLAttributeType();
            yamlAttDef.reqifID = ID;
            yamlAttDef.reqifName = LongName;
            yamlAttDef.reqifDescription = Description;
            yamlAttDef.reqifType = this.ReqIFTypeName;
            return yamlAttDef;
        }

        public override string ToString()
        {
            string attrType = "";
            if (this.attributeDefinition != null)
            {
                attrType = $"{this.attributeDefinition.LongName} - ${this.attributeDefinition.GetType()}";
            }
            else
            {
                attrType = "No AttributeDefinition.";
            }

            return attrType;
        }

        public abstract TRETURN AcceptVisitor<TRETURN>(ITTAttributeDefinitionVisitor<TRETURN> visitor);

        public abstract bool CanMapToPELROBEXFieldType(CTTFieldDefinition pelrobexFieldDefinition);

        protected virtual CTTAttributeDefinition CreateYAMLAttributeType()
        {
            return new CTTAttributeDefinition();
        }
    }
}
