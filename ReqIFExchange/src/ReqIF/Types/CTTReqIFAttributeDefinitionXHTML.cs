/*
 * Wraps a ReqIF XHTML attribute definition, reporting its type name, sending visitors to the XHTML
 * overload and deciding which target fields can take XHTML content. The mapping check accepts
 * single-line and multi-line strings plus the attachments and link-comment special fields. Every
 * other field kind is rejected through the visitor's false default.
 */
using PELROBEXDotNetCore.Fields;
using ReqIFExchange.Fields;

namespace ReqIFExchange.ReqIF.Types
{
	using ReqIFSharp;

    /// <inheritdoc cref="CTTReqIFAttributeDefinition" />
    public class CTTReqIFAttributeDefinitionXHTML : CTTReqIFAttributeDefinition
	{
		public CTTReqIFAttributeDefinitionXHTML(AttributeDefinitionXHTML xhtmlDefinition) : base(xhtmlDefinition)
		{
		}

        /// <inheritdoc cref="CTTReqIFAttributeDefinition.ReqIFTypeName" />
        public override string ReqIFTypeName { get { return "XHTML"; } }

        public override TRETURN AcceptVisitor<TRETURN>(ITTAttributeDefinitionVisitor<TRETURN> visitor)
        {
            // Passing this selects the visitor overload for XHTML definitions.
            return visitor.Visit(this);
        }

		public override bool CanMapToPELROBEXFieldType(CTTFieldDefinition pelrobexFieldDefinition)
		{
			var visitor = new XHTMLValidMappingVisitor();
			return pelrobexFieldDefinition.Accept(visitor);
		}
		
		private class XHTMLValidMappingVisitor:CTTReqIFSpecialFieldDefinitionVisitor<bool>
		{
			public XHTMLValidMappingVisitor()
			{
				DefaultReturn = false;
			}

			public override bool Visit(CTTFieldDefinitionSingleLineString stringField)
			{
				return true;
			}
			
			public override bool Visit(CTTFieldDefinitionMultiLineString stringField)
			{
				return true;
			}

			public override bool Visit(CTTReqIFSpecialFieldDefinition specialDefinition)
			{
				// Unlike plain strings, XHTML may also map to the attachments field.
				return specialDefinition.GetFieldTypeName() == CTTReqIFSpecialFieldDefinition.Attachments ||
					   specialDefinition.GetFieldTypeName() == CTTReqIFSpecialFieldDefinition.LinkComment;
			}
		}
	}
}
