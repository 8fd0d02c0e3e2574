/*
 * Wraps a ReqIF specification, giving lazy access to its top-level hierarchy nodes. It also holds
 * a list of extra attribute values that are merged with its own values when they are read.
 */
using System.Collections.Generic;
using System.Linq;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types
{
	public class CTTReqIFSpecification : CTTReqIFSpecDataObject
	{
		private readonly Specification           specification;
		private          List<CTTReqIFSpecHierarchy> specHierarchy;

		public List<AttributeValue> ExtraAttributeValues { get; } = new List<AttributeValue>();

		public CTTReqIFSpecification(Specification specification) : base(specification)
		{
			this.specification = specification;
		}

		public CTTReqIFSpecificationType SpecificationType => new CTTReqIFSpecificationType(specification.Type);

		public override CTTReqIFIdentifier DataTypeID => new CTTReqIFIdentifier(specification.Type);

		public List<CTTReqIFSpecHierarchy> SpecHierarchy
		{
			get
			{
				if (specHierarchy == null)
				{
					// Top-level nodes get no parent; their own children link back to them through
					// Children.
					specHierarchy = specification.Children
						.Select(x => new CTTReqIFSpecHierarchy(x)).ToList();
				}

				return specHierarchy;
			}
		}

		public override IList<AttributeValue> GetAttributeValues()
		{
			// A fresh list is built on each call, with file values first and extras after, so
			// changes to the result alter neither source.
			var result = new List<AttributeValue>();
			result.AddRange(base.GetAttributeValues());
			result.AddRange(ExtraAttributeValues);
			return result;
		}
	}
}
