/*
 * Base wrapper for ReqIF datatype definitions, adding nothing beyond the shared behavior of
 * identifiable elements.
 */
using ReqIFExchange.ReqIF.Types;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types.DataTypes
{
	public class CTTReqIFDataTypeDefinition:CTTReqIFObject
	{
		public CTTReqIFDataTypeDefinition(DatatypeDefinition reqIFObject) : base(reqIFObject)
		{
		}
	}
}
