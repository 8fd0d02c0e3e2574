/*
 * Wraps a ReqIF relation between two elements, exposing its source as ParentIdentifier, its target
 * as ChildIdentifier and its relation type. Each accessor returns null when the underlying
 * reference is missing, instead of building an identifier from nothing.
 */
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types
{
	public class CTTReqIFSpecRelation : CTTReqIFSpecDataObject
	{
		private readonly SpecRelation specRelation;

		public CTTReqIFSpecRelation(SpecRelation specRelation) : base(specRelation)
		{
			this.specRelation = specRelation;
		}

		public override CTTReqIFIdentifier DataTypeID => new CTTReqIFIdentifier(specRelation.Type);

		public CTTReqIFIdentifier ParentIdentifier
		{
			get
			{
				CTTReqIFIdentifier result = null;
				if (specRelation.Source != null)
				{
					result = new CTTReqIFIdentifier(specRelation.Source);
				}

				return result;
			}
		}

		public CTTReqIFIdentifier ChildIdentifier
		{
			get
			{
				CTTReqIFIdentifier result = null;
				if (specRelation.Target != null)
				{
					result = new CTTReqIFIdentifier(specRelation.Target);
				}

				return result;
			}
		}

		public CTTReqIFSpecRelationType GetRelationType()
		{
			CTTReqIFSpecRelationType result = null;
			// Also tolerates a null relation; a new type wrapper is built on each call.
			if (specRelation?.Type != null)
			{
				result = new CTTReqIFSpecRelationType(specRelation.Type);
			}

			return result;
		}
	}
}
