/*
 * Wraps an Integer attribute definition. It reports the type name Integer, routes visitors to
 * their Integer overload, and decides valid mapping targets with a private field definition
 * visitor.
 */
using PELROBEXDotNetCore.Fields;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types
{
    /// <summary>
    /// Class for ReqIF attribute Integer defined objects.
    /// </summary>
    /// <see cref="CTTReqIFAttributeDefinition" />
    public class CTTReqIFAttributeDefinitionInteger : CTTReqIFAttributeDefinition
    {
        public CTTReqIFAttributeDefinitionInteger(AttributeDefinitionInteger intDefinition)
            : base(intDefinition)
        {
        }

        public override string ReqIFTypeName
        {
            get
            {
                return "Integer";
            }
        }

        public override TRETURN AcceptVisitor<TRETURN>(ITTAttributeDefinitionVisitor<TRETURN> visitor)
        {
            return visitor.Visit(this);
        }

        public override bool CanMapToPELROBEXFieldType(CTTFieldDefinition pelrobexFieldDefinition)
        {
            // Accept dispatches to the overload for the field's kind. Single-line string, integer
            // and real fields give true, so an integer attribute may be mapped into a real field.
            IntegerValidMappingVisitor visitor = new();
            return pelrobexFieldDefinition.Accept(visitor);
        }

        private class IntegerValidMappingVisitor : CTTFieldDefinitionVisitor<bool>
        {
            public IntegerValidMappingVisitor()
            {
                // DefaultReturn is set to false. Only the three overrides below answer true.
                this.DefaultReturn = false;
            }

            public override bool Visit(CTTFieldDefinitionSingleLineString stringField)
            {
                return true;
            }

            public override bool Visit(CTTFieldDefinitionInteger integerField)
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
