using PELROBEXDotNetCore;

namespace BelveNor.JsonTypes.RPC.Fields
{
	/// <summary>
	/// One field definition of GetFieldDefinitions. type names the kind: boolean, calculated, date,
	/// integer, menu, userCustomerMenu, real, multiLineString, singleLineString or state; the
	/// members after it belong to some kinds only.
	/// </summary>
	public class FieldDefinition
	{
		public TableID entityType { get; set; }

		public int id { get; set; }

		public string code { get; set; }

		public string label { get; set; }

		public string longName { get; set; }

		public bool isCustom { get; set; }

		public bool isNotDisplayable { get; set; }

		public bool isEditable { get; set; }

		public string type { get; set; }

		public int maxLength { get; set; }

		public bool includeTime { get; set; }

		public uint menuID { get; set; }

		public bool multiSelect { get; set; }
	}
}
