namespace BelveNor.JsonTypes.RPC.Links
{
	/// <summary>
	/// linkableTypes holds the flags of CTTPeerLinkDefinition.LinkableTypes.
	/// </summary>
	public class LinkDefinition
	{
		public uint id { get; set; }

		public string name { get; set; }

		public string description { get; set; }

		public LinkType type { get; set; }

		public int linkableTypes { get; set; }
	}
}
