namespace BelveNor.JsonTypes.RPC.RM
{
	/// <summary>
	/// An entry of a requirement document: the requirement it shows and its child entries.
	/// </summary>
	public class Node
	{
		public uint? id { get; set; }

		public uint requirementID { get; set; }

		public string outlineNumber { get; set; }

		public ChildNodeContainer childNodes { get; set; }
	}
}
