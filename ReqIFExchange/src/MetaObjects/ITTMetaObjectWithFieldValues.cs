/*
 * A meta object that carries a settable list of field values.
 */
using System.Collections.Generic;

namespace ReqIFExchange.MetaObjects
{
    public interface ITTMetaObjectWithFieldValues : ITTMetaObject
    {
        IList<ITTMetaFieldValue> FieldValues { get; set; }
    }
}
