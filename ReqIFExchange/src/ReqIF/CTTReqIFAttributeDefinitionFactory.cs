using ReqIFExchange.ReqIF.Types;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF {
	/// <summary>
	/// Converts a ReqIF <see cref="AttributeDefinition"/> to its corresponding <see cref="CTTReqIFAttributeDefinition"/> object.
	/// </summary>
	public static class CTTReqIFAttributeDefinitionFactory {

		/// <summary>
		/// Parses a ReqIF <see cref="AttributeDefinition"/> into a <see cref="CTTReqIFAttributeDefinition"/>.
		/// </summary>
		/// <param name="attributeDefinition">ReqIF <see cref="AttributeDefinition"/>.</param>
		/// <returns>A <see cref="CTTReqIFAttributeDefinition"/> object correspoding to the specific subtype of the <paramref name="attributeDefinition"/> passed in.</returns>
		public static CTTReqIFAttributeDefinition CreateAttributeDefinition(AttributeDefinition attributeDefinition) {
			// Stays null for any definition subtype not matched below, so callers must handle a
			// null result.
			CTTReqIFAttributeDefinition attribute = null;

			if (attributeDefinition is AttributeDefinitionBoolean boolAttributeDefinition) {
				attribute = new CTTReqIFAttributeDefinitionBoolean(boolAttributeDefinition);
			}
			else if (attributeDefinition is AttributeDefinitionDate dateAttributeDefinition) {
				attribute = new CTTReqIFAttributeDefinitionDate(dateAttributeDefinition);
			}
			else if (attributeDefinition is AttributeDefinitionEnumeration enumAttributeDefinition) {
				attribute = new CTTReqIFAttributeDefinitionEnumeration(enumAttributeDefinition);
			}
			else if (attributeDefinition is AttributeDefinitionInteger intAttributeDefinition) {
				attribute = new CTTReqIFAttributeDefinitionInteger(intAttributeDefinition);
			}
			else if (attributeDefinition is AttributeDefinitionReal realAttributeDefinition) {
				attribute = new CTTReqIFAttributeDefinitionReal(realAttributeDefinition);
			}
			else if (attributeDefinition is AttributeDefinitionString stringAttributeDefinition) {
				attribute = new CTTReqIFAttributeDefinitionString(stringAttributeDefinition);
			}
			else if (attributeDefinition is AttributeDefinitionXHTML xhtmlAttributeDefinition) {
				attribute = new CTTReqIFAttributeDefinitionXHTML(xhtmlAttributeDefinition);
			}

			return attribute;
		}
	}
}
