/*
 * Wraps a ReqIF specification type; the base spec type class builds its attribute definitions
 * during construction.
 */
using ReqIFSharp;
namespace ReqIFExchange.ReqIF.Types
{
	public class CTTReqIFSpecificationType : CTTReqIFSpecType
	{
		private readonly SpecificationType specificationType;

		public CTTReqIFSpecificationType(SpecificationType specificationType) : base(specificationType)
		{
			this.specificationType = specificationType;
		}
	}
}
