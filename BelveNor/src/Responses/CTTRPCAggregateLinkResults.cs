using System.Collections.Generic;
using System.Linq;
using BelveNor.JsonTypes.RPC.Base;
using BelveNor.JsonTypes.RPC.Links;

namespace BelveNor.Responses
{
	public class CTTRPCAggregateLinkResults
	{
		public IList<CTTRPCItemFailure> CreationFailures { get; } = new List<CTTRPCItemFailure>();

		public IList<CTTRPCItemSuccess> CreationSuccesses { get; } = new List<CTTRPCItemSuccess>();

		public CTTRPCAggregateLinkResults()
		{
		}

		/// <summary>
		/// Splits one bulk reply into per-link results; ItemIndex is the position in groupLinks.
		/// The created links pair in order with the links that have no error, and each of those
		/// gets its new id.
		/// </summary>
		public CTTRPCAggregateLinkResults(IList<Link> groupLinks, CTTRPCBulkLinkResult bulk)
		{
			var errorsByIndex = (bulk.errors ?? new()).ToDictionary(x => x.index);
			var created = bulk.linksData ?? new List<Link>();
			int createdIndex = 0;
			for (int i = 0; i < groupLinks.Count; i++)
			{
				if (errorsByIndex.TryGetValue(i, out var error))
				{
					CreationFailures.Add(new CTTRPCItemFailure { ItemIndex = i, Error = error });
				}
				else if (createdIndex < created.Count)
				{
					groupLinks[i].id = created[createdIndex++].id;
					CreationSuccesses.Add(new CTTRPCItemSuccess { ItemIndex = i, RPCStub = new Stub { id = groupLinks[i].id } });
				}
			}
		}

		public void MergeInResult(CTTRPCAggregateLinkResults other)
		{
			foreach (var failure in other.CreationFailures)
			{
				CreationFailures.Add(failure);
			}
			foreach (var success in other.CreationSuccesses)
			{
				CreationSuccesses.Add(success);
			}
		}
	}
}
