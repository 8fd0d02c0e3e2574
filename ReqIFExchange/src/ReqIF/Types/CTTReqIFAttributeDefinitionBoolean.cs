/*
 * Wraps a Boolean attribute definition. It reports the type name Boolean, routes visitors to their
 * Boolean overload, and answers mapping questions by running a private field definition visitor
 * over the target field.
 */
using PELROBEXDotNetCore.Fields;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types
{
    /// <summary>
    /// Class for ReqIF attribute Boolean defined objects.
    /// </summary>
    /// <see cref="CTTReqIFAttributeDefinition" />
    public class CTTReqIFAttributeDefinitionBoolean : CTTReqIFAttributeDefinition
    {
        public CTTReqIFAttributeDefinitionBoolean(AttributeDefinitionBoolean boolDefinition)
            : base(boolDefinition)
        {
        }

        public override string ReqIFTypeName
        {
            get
            {
                return "Boolean";
            }
        }

        public override TRETURN AcceptVisitor<TRETURN>(ITTAttributeDefinitionVisitor<TRETURN> visitor)
        {
            return visitor.Visit(this);
        }

        public override bool CanMapToPELROBEXFieldType(CTTFieldDefinition pelrobexFieldDefinition)
        {
            // A new visitor is created on each call. The field definition's Accept picks the
            // matching Visit overload, so the answer is true for Boolean and single-line string
            // fields.
            BooleanValidMappingVisitor visitor = new();
            return pelrobexFieldDefinition.Accept(visitor);
        }

        private class BooleanValidMappingVisitor : CTTFieldDefinitionVisitor<bool>
        {
            public BooleanValidMappingVisitor()
            {
                // DefaultReturn is set to false. The overrides below list the field kinds this
                // attribute may map onto.
                this.DefaultReturn = false;
            }

            public override bool Visit(CTTFieldDefinitionBoolean booleanField)
            {
                return true;
            }

            public override bool Visit(CTTFieldDefinitionSingleLineString stringField)
            {
                return true;
            }
        }
    }
}
