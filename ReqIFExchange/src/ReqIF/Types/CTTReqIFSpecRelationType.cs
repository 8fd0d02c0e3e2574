/*
 * Wraps a ReqIF relation type, relying on the base spec type class to build its attribute
 * definitions during construction.
 */
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types
{
	public class CTTReqIFSpecRelationType : CTTReqIFSpecType
	{
		private readonly SpecRelationType specRelationType;

		public CTTReqIFSpecRelationType(SpecRelationType specRelationType) : base(specRelationType)
		{
			this.specRelationType = specRelationType;
		}
	}
}
