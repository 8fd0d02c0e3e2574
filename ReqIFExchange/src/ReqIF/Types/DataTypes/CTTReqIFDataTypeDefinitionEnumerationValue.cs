/*
 * Wraps a single ReqIF enum value and gives it the base wrapper's shared handling of identifier,
 * name and description.
 */
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types.DataTypes
{
	public class CTTReqIFDataTypeDefinitionEnumerationValue:CTTReqIFObject
	{
		private readonly EnumValue enumValue;

		public CTTReqIFDataTypeDefinitionEnumerationValue(EnumValue enumValue) : base(enumValue)
		{
			this.enumValue = enumValue;
		}
	}
}
