using System.Threading.Tasks;
using BelveNor.Utility;

namespace BelveNor.Requests
{
	/// <summary>
	/// One kind of request that CTTRPCParallelRequestRunner sends for many inputs.
	/// </summary>
	public abstract class CTTRPCAbstractParallelRequest<TINPUT, TRESULT>
	{
		public CTTRPCComms Comms { get; set; }

		public CTTRPCAsyncItemProgressEmitter ProgressEmitter { get; set; }

		/// <summary>
		/// Items refused here are not sent and get no result.
		/// </summary>
		public virtual bool ShouldProcessItem(TINPUT item)
		{
			return true;
		}

		public abstract Task<TRESULT> RunAsync(TINPUT item);
	}
}
