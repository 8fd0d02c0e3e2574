/*
 * A node in a document tree: it knows its parent meta document and its direct children, exposes a
 * total node count and a GetAllChildren enumeration, and wraps an RPC Node.
 */
using BelveNor.JsonTypes.RPC.RM;
using System.Collections.Generic;

namespace ReqIFExchange.MetaObjects
{
    public interface ITTMetaDocumentNode : ITTMetaObjectWithID
    {
        ITTMetaDocument ParentMetaDocument { get; }
        IList<ITTMetaDocumentNode> Children { get; }
        uint TotalNodeCount { get; }

        IEnumerable<ITTMetaDocumentNode> GetAllChildren();
        Node GetNode();
        void SetNode(Node inNode);
    }
}
