namespace BelveNor.JsonTypes.RPC.Fields
{
	/// <summary>
	/// A field value of an item; id is the field definition id. Each subclass carries its value in
	/// one member named after its kind.
	/// </summary>
	public class Field : IField
	{
		public int id { get; set; }
	}
}
