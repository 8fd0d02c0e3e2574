/*
 * Wraps a ReqIF spec type and keeps a list of attribute definition wrappers. The list is filled at
 * construction by converting each spec attribute through the factory.
 */
using System.Collections.Generic;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types
{
	public class CTTReqIFSpecType : CTTReqIFObject
	{
		private readonly List<CTTReqIFAttributeDefinition> attributes = new List<CTTReqIFAttributeDefinition>();

		private readonly SpecType specType;

		public CTTReqIFSpecType(SpecType specType) : base(specType)
		{
			this.specType = specType;

			GenerateAttributes();
		}

		public IReadOnlyCollection<CTTReqIFAttributeDefinition> Attributes => attributes;

		public void AddAttribute(CTTReqIFAttributeDefinition attribute)
		{
			// Adds to the wrapper list only; the underlying spec type's attributes are left
			// unchanged.
			attributes.Add(attribute);
		}

		public void AddAttribute(ICollection<CTTReqIFAttributeDefinition> attributesToAdd)
		{
			attributes.AddRange(attributesToAdd);
		}

		public void ClearAttributes()
		{
			// Clears both lists, so any wrapper built later from the same spec type starts with no
			// attributes.
			attributes.Clear();
			specType.SpecAttributes.Clear();
		}

		private void GenerateAttributes()
		{
			foreach (var attributeDefinition in specType.SpecAttributes)
			{
				AddAttribute(CTTReqIFAttributeDefinitionFactory.CreateAttributeDefinition(attributeDefinition));
			}
		}
	}
}
