/*
 * Wraps a Real attribute definition, reported under the type name Decimal, and routes visitors to
 * their Real overload.
 */
using PELROBEXDotNetCore.Fields;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types
{
    /// <summary>
    /// Class for ReqIF attribute Real defined objects.
    /// </summary>
    /// <see cref="CTTReqIFAttributeDefinition" />
    public class CTTReqIFAttributeDefinitionReal : CTTReqIFAttributeDefinition
    {
        public CTTReqIFAttributeDefinitionReal(AttributeDefinitionReal realDefinition)
            : base(realDefinition)
        {
        }

        public override string ReqIFTypeName
        {
            get
            {
                return "Decimal";
            }
        }

        public override TRETURN AcceptVisitor<TRETURN>(ITTAttributeDefinitionVisitor<TRETURN> visitor)
        {
            return visitor.Visit(this);
        }

        public override bool CanMapToPELROBEXFieldType(CTTFieldDefinition pelrobexFieldDefinition)
        {
            // The field's Accept selects the Visit overload. Single-line string and real fields
            // give true. Unlike the integer attribute's visitor, this one has no integer-field
            // override.
            RealValidMappingVisitor visitor = new();
            return pelrobexFieldDefinition.Accept(visitor);
        }

        private class RealValidMappingVisitor : CTTFieldDefinitionVisitor<bool>
        {
            public RealValidMappingVisitor()
            {
                // DefaultReturn is set to false. The two overrides below are the field kinds that
                // answer true.
                this.DefaultReturn = false;
            }

            public override bool Visit(CTTFieldDefinitionSingleLineString stringField)
            {
                return true;
            }

            public override bool Visit(CTTFieldDefinitionReal realField)
            {
                return true;
            }
        }
    }
}
