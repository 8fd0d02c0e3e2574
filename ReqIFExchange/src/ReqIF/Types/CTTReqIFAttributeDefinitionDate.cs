/*
 * Wraps a ReqIF date attribute definition, gives it the type name "Date", and decides which
 * PELROBEX field definitions it may map to. Mapping is decided by double dispatch: the field
 * definition accepts a private visitor, whose Visit overload for that field's type supplies the
 * answer.
 */
using PELROBEXDotNetCore.Fields;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types
{
    /// <summary>
    /// Class for ReqIF attribute Date defined objects.
    /// </summary>
    /// <see cref="CTTReqIFAttributeDefinition" />
    public class CTTReqIFAttributeDefinitionDate : CTTReqIFAttributeDefinition
    {
        public CTTReqIFAttributeDefinitionDate(AttributeDefinitionDate dateDefinition)
            : base(dateDefinition)
        {
        }

        public override string ReqIFTypeName
        {
            get
            {
                return "Date";
            }
        }
        
        /// <summary>
        /// Calls the visitor's overload for this date type, so visitors get date-specific handling.
        /// </summary>
        public override TRETURN AcceptVisitor<TRETURN>(ITTAttributeDefinitionVisitor<TRETURN> visitor)
        {
            return visitor.Visit(this);
        }

        public override bool CanMapToPELROBEXFieldType(CTTFieldDefinition pelrobexFieldDefinition)
        {
            // Dates map only to date fields or to single-line strings.
            DateValidMappingVisitor visitor = new();
            return pelrobexFieldDefinition.Accept(visitor);
        }

        private class DateValidMappingVisitor : CTTFieldDefinitionVisitor<bool>
        {
            public DateValidMappingVisitor()
            {
                // Any field type without an override below, such as a menu field, falls back to
                // this false.
                this.DefaultReturn = false;
            }

            public override bool Visit(CTTFieldDefinitionSingleLineString stringField)
            {
                return true;
            }

            public override bool Visit(CTTFieldDefinitionDate dateField)
            {
                return true;
            }
        }
    }
}
