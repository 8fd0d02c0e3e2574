namespace BelveNor.JsonTypes.RPC.Base
{
	/// <summary>
	/// One entry of a CreateItems result, in request order: the new id, or the error that kept
	/// the item from being created.
	/// </summary>
	public class CreatedItemStub : Stub
	{
		public CTTRPCJsonError error { get; set; }
	}
}
