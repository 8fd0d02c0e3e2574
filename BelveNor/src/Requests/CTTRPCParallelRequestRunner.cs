using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BelveNor.Requests
{
	/// <summary>
	/// Runs a request for every accepted input, BatchSize at a time, checking for cancellation
	/// before each batch. An exception of a request ends the run.
	/// </summary>
	public class CTTRPCParallelRequestRunner<TINPUT, TRESULT>
	{
		public const int BatchSize = 8;

		readonly CTTRPCAbstractParallelRequest<TINPUT, TRESULT> processor;

		public CTTRPCParallelRequestRunner(CTTRPCAbstractParallelRequest<TINPUT, TRESULT> processor)
		{
			this.processor = processor;
		}

		public async Task<IList<TRESULT>> RunBatchedRequest(IEnumerable<TINPUT> items, CancellationToken cancellationToken = default)
		{
			List<TRESULT> results = new List<TRESULT>();
			foreach (TINPUT[] batch in items.Where(processor.ShouldProcessItem).Chunk(BatchSize))
			{
				cancellationToken.ThrowIfCancellationRequested();
				results.AddRange(await Task.WhenAll(batch.Select(processor.RunAsync)));
			}
			return results;
		}
	}
}
