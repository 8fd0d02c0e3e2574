namespace BelveNor.JsonTypes
{
	/// <summary>
	/// Item kinds in link payloads; the values are the TableID codes of the item tables.
	/// </summary>
	public enum ItemType
	{
		TYPE_REQUIREMENT = (int)PELROBEXDotNetCore.TableID.Requirements
	}
}
