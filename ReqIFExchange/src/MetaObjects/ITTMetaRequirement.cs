/*
 * A core item that gets and sets the RPC Requirement it wraps.
 */
using BelveNor.JsonTypes.RPC.RM;

namespace ReqIFExchange.MetaObjects
{
    public interface ITTMetaRequirement : ITTMetaCoreItem
    {
        Requirement GetRequirement();
        void SetRequirement(Requirement inRequirement);
    }
}
