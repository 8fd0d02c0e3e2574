/*
 * Wraps a ReqIF spec object type; the base spec type class builds its attribute definitions during
 * construction.
 */
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types
{
	public class CTTReqIFSpecObjectType : CTTReqIFSpecType
	{
		private readonly SpecObjectType specObjectType;

		public CTTReqIFSpecObjectType(SpecObjectType specObjectType) : base(specObjectType)
		{
			this.specObjectType = specObjectType;
		}
	}
}
