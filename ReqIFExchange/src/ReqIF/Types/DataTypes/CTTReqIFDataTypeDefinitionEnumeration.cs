/*
 * Wraps a ReqIF enumeration datatype and indexes its values by ID during construction, so looking
 * a value up by identifier is a direct dictionary read.
 */
using System.Collections.Generic;
using System.Linq;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types.DataTypes
{
	/// <summary>
	/// A special <see cref="CTTReqIFDataTypeDefinition"/> that maps to an <see href="ReqIFSharp.DatatypeDefinitionEnumeration"/> 
	/// in the <see href="ReqIFSharp"/> api
	/// </summary>
	/// <seealso cref="ReqIFExchange.ReqIF.Types.DataTypes.CTTReqIFDataTypeDefinition" />
	public class CTTReqIFDataTypeDefinitionEnumeration:CTTReqIFDataTypeDefinition
	{
		private readonly DatatypeDefinitionEnumeration enumDefinition;
		private readonly Dictionary<string, CTTReqIFDataTypeDefinitionEnumerationValue> enumValues = new Dictionary<string, CTTReqIFDataTypeDefinitionEnumerationValue>();

		public CTTReqIFDataTypeDefinitionEnumeration(DatatypeDefinitionEnumeration enumDefinition ) : base(enumDefinition)
		{
			this.enumDefinition = enumDefinition;
			CreateEnumValues();
		}

		/// <summary>
		/// Builds a new list on each access.
		/// </summary>
		public IReadOnlyList<CTTReqIFDataTypeDefinitionEnumerationValue> Values => enumValues.Values.ToList();

		public CTTReqIFDataTypeDefinitionEnumerationValue GetValue(string id)
		{
			// An unknown ID returns null rather than throwing.
			enumValues.TryGetValue(id, out var value);
			return value;
		}

		private void CreateEnumValues()
		{
			foreach (var reqIFEnumValue in enumDefinition.SpecifiedValues)
			{
				var enumValue = new CTTReqIFDataTypeDefinitionEnumerationValue(reqIFEnumValue);
				// Dictionary.Add throws ArgumentException if two values share an ID, which aborts
				// construction.
				enumValues.Add(enumValue.ID, enumValue);
			}
		}
	}
}
