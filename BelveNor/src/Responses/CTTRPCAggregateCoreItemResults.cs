using System.Collections.Generic;
using BelveNor.JsonTypes.RPC;
using BelveNor.JsonTypes.RPC.Base;

namespace BelveNor.Responses
{
	/// <summary>
	/// The outcome of a creation of core items; an item in neither list was not answered.
	/// </summary>
	public class CTTRPCAggregateCoreItemResults
	{
		public IList<CTTRPCItemFailure> CreationFailures { get; } = new List<CTTRPCItemFailure>();

		public IList<CTTRPCItemSuccess> CreationSuccesses { get; } = new List<CTTRPCItemSuccess>();

		/// <summary>
		/// Adds the answers to one request: stubs[i] answers items[i], which is item number
		/// firstIndex + i of the whole list. A created item gets its new id.
		/// </summary>
		public void AddResults<T>(int firstIndex, IList<T> items, IList<CreatedItemStub> stubs) where T : CoreItem, new()
		{
			for (int i = 0; i < items.Count && i < stubs.Count; i++)
			{
				T item = items[i] ?? new T();
				CreatedItemStub stub = stubs[i];
				if (stub.error != null || stub.id == null)
				{
					CreationFailures.Add(new CTTRPCItemFailure { ItemIndex = firstIndex + i, Item = item, Error = stub.error });
				}
				else
				{
					item.id = stub.id.Value;
					CreationSuccesses.Add(new CTTRPCItemSuccess { ItemIndex = firstIndex + i, Item = item, RPCStub = stub });
				}
			}
		}
	}
}
