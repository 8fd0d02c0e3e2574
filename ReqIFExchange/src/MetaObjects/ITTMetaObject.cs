/*
 * Base of every meta object: its HALM entity type, foreign name, foreign type name, and a settable
 * ObjectStatus.
 */
using PELROBEXDotNetCore;

namespace ReqIFExchange.MetaObjects
{
    public interface ITTMetaObject
    {
        TableID HALMEntityType { get; }
        string ForeignName { get; }
        string ForeignTypeName { get; }
        ObjectStatus Status { get; set; }
    }
}
