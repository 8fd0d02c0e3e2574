using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BelveNor.JsonTypes
{
	/// <summary>
	/// Special field definition kinds the server returns only when they are asked for; sent by name.
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter))]
	public enum SupportedFieldDefinitionTypes
	{
		NumericString,
		MainText,
		StringAttribute,
		XHtmlAttribute
	}
}
