/*
 * Drives CTTRPCParallelRequestRunner with a Probe request that refuses multiples of 3, multiplies
 * each accepted item by 10 and tracks how many runs overlap. The tests check that refused items
 * never run, that the results of the others all come back, that concurrency stays within
 * BatchSize, and that cancelling during the first batch lets that batch finish and starts no
 * other.
 */
using BelveNor.Requests;
using Xunit;

namespace ReqIFExchange.Tests.BelveNor;

public class CTTRPCParallelRequestRunnerTests
{
    /// <summary>
    /// Refuses multiples of 3 and records how many requests ran at once.
    /// </summary>
    class Probe : CTTRPCAbstractParallelRequest<int, int>
    {
        readonly object countLock = new object();
        int running;

        public int MaxRunning { get; private set; }

        public int Runs { get; private set; }

        public Action AfterRun { get; set; } = () => { };

        public override bool ShouldProcessItem(int item) => item % 3 != 0;

        public override async Task<int> RunAsync(int item)
        {
            lock (countLock)
            {
                // RunAsync calls overlap, so the counter and maximum are updated under the lock to
                // keep increments from being lost.
                MaxRunning = Math.Max(MaxRunning, ++running);
                Runs++;
            }
            // The delay keeps calls in flight together, so that MaxRunning can reach at least 2.
            await Task.Delay(20);
            lock (countLock)
            {
                running--;
            }
            AfterRun();
            return item * 10;
        }
    }

    [Fact]
    public async Task Runner_skips_refused_items_and_runs_the_rest_in_bounded_batches()
    {
        var probe = new Probe();

        IList<int> results = await new CTTRPCParallelRequestRunner<int, int>(probe).RunBatchedRequest(Enumerable.Range(0, 30));

        // Results are sorted before comparing because the runner may return them in completion
        // order.
        Assert.Equal(Enumerable.Range(0, 30).Where(x => x % 3 != 0).Select(x => x * 10), results.OrderBy(x => x));
        Assert.InRange(probe.MaxRunning, 2, CTTRPCParallelRequestRunner<int, int>.BatchSize);
    }

    [Fact]
    public async Task Runner_stops_when_cancelled()
    {
        using var cancellation = new CancellationTokenSource();
        var probe = new Probe { AfterRun = cancellation.Cancel };

        await Assert.ThrowsAsync<OperationCanceledException>(() =>
            new CTTRPCParallelRequestRunner<int, int>(probe).RunBatchedRequest(Enumerable.Range(0, 100), cancellation.Token));

        // AfterRun cancels after the first run completes, yet the whole first batch is expected to
        // have run, and nothing after it.
        Assert.Equal(CTTRPCParallelRequestRunner<int, int>.BatchSize, probe.Runs);
    }
}
