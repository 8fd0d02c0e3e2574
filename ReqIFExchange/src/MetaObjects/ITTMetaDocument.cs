/*
 * A core item that gets and sets the RPC Document it wraps.
 */
using BelveNor.JsonTypes.RPC.RM;

namespace ReqIFExchange.MetaObjects
{
    public interface ITTMetaDocument : ITTMetaCoreItem
    {
        Document GetDocument();
        void SetDocument(Document inDocument);
    }
}
