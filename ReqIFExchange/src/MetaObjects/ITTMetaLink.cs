/*
 * An identified link with field values that wraps an RPC Link and reports the identifier of its
 * source item.
 */
using PELROBEXDotNetCore;
using BelveNor.JsonTypes.RPC.Links;

namespace ReqIFExchange.MetaObjects
{
    public interface ITTMetaLink : ITTMetaObjectWithID, ITTMetaObjectWithFieldValues
    {
        Link GetLink();
        void SetLink(Link inLink);
        CTTItemIdentifier GetSourceIdentifier();
    }
}
