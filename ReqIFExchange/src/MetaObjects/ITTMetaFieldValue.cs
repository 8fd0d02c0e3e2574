/*
 * One field value owned by a meta object with field values, identified by a composite field
 * identifier and wrapping an RPC Field.
 */
using PELROBEXDotNetCore.Fields;
using BelveNor.JsonTypes.RPC.Fields;

namespace ReqIFExchange.MetaObjects
{
    public interface ITTMetaFieldValue : ITTMetaObject
    {
        ITTMetaObjectWithFieldValues ParentMetaObject { get; }

        CTTCompositeFieldIdentifier GetFieldIdentifier();

        Field GetField();
        void SetField(Field inField);
    }
}
