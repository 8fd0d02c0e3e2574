/*
 * Base for ReqIF parallel requests that stores a comms object and an optional progress emitter.
 */
using PELROBEXDotNetCore;
using BelveNor.Requests;
using BelveNor.Utility;

namespace ReqIFExchange.RPC
{
    public abstract class CTTReqIFAbstractParallelRequest<TINPUT, TRESULT> : CTTRPCAbstractParallelRequest<TINPUT, TRESULT>
    {
        public CTTReqIFAbstractParallelRequest(CTTReqIFComms comms, CTTRPCAsyncItemProgressEmitter? progressEmitter = null)
        {
            Comms = comms;
            ProgressEmitter = progressEmitter;
        }

        /// <summary>
        /// Declared with new, so this property hides the base member: code holding a base-typed
        /// reference reads the base property, not this one.
        /// </summary>
        public new CTTReqIFComms? Comms { get; set; }

        public new CTTRPCAsyncItemProgressEmitter? ProgressEmitter { get; set; }
    }
}
