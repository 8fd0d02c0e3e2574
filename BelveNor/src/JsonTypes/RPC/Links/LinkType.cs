/*
 * Link kinds, which are written to and read from JSON by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BelveNor.JsonTypes.RPC.Links
{
	[JsonConverter(typeof(StringEnumConverter))]
	public enum LinkType
	{
		Peer,
		ParentChild
	}
}
