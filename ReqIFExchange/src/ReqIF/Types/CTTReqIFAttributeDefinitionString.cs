// ReSharper disable StringLiteralTypo

using PELROBEXDotNetCore.Fields;
using ReqIFExchange.Fields;

namespace ReqIFExchange.ReqIF.Types
{
	using ReqIFSharp;

    /// <inheritdoc cref="CTTReqIFAttributeDefinition" />
    public class CTTReqIFAttributeDefinitionString : CTTReqIFAttributeDefinition
	{
		/// <summary>
		/// Kept with its string type so MaxLength can reach the datatype behind it.
		/// </summary>
		private readonly AttributeDefinitionString stringDefinition;

		public CTTReqIFAttributeDefinitionString(AttributeDefinitionString stringDefinition) : base(stringDefinition)
		{
			this.stringDefinition = stringDefinition;
		}

        /// <summary>
        /// Return the MaxLength if defined in the underlying Type Definition. Otherwise 0;
        /// </summary>
		public int MaxLength
		{
			get
			{
				// The cast exposes DatatypeDefinition; if that is absent or not a string datatype,
				// the as yields null and the result falls back to 0.
				var stringDef = ((AttributeDefinition)stringDefinition).DatatypeDefinition as DatatypeDefinitionString;
				return stringDef?.MaxLength ?? 0;
			}
		}

        /// <inheritdoc cref="CTTReqIFAttributeDefinition.ReqIFTypeName" />
        public override string ReqIFTypeName { get { return "String"; } }

        public override TRETURN AcceptVisitor<TRETURN>(ITTAttributeDefinitionVisitor<TRETURN> visitor)
        {
            // Double dispatch: passing this selects the visitor overload for string attribute
            // definitions.
            return visitor.Visit(this);
        }

		public override bool CanMapToPELROBEXFieldType(CTTFieldDefinition pelrobexFieldDefinition)
		{
			// Decides whether imported string values may be placed in the given field definition.
			var visitor = new StringValidMappingVisitor();
			return pelrobexFieldDefinition.Accept(visitor);
		}

		private class StringValidMappingVisitor:CTTReqIFSpecialFieldDefinitionVisitor<bool>
		{
			public StringValidMappingVisitor()
			{
				// Any field kind without an override below is rejected.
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

			public override bool Visit(CTTReqIFSpecialFieldDefinition specialField)
			{
				// Among the special fields, only the link comment accepts plain strings.
				return specialField.GetFieldTypeName() == CTTReqIFSpecialFieldDefinition.LinkComment;
			}
        }
    }
}
