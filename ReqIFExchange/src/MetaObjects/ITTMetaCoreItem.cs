/*
 * An identified item with field values and a settable list of attachments to add.
 */
using System.Collections.Generic;

namespace ReqIFExchange.MetaObjects
{
    public interface ITTMetaCoreItem : ITTMetaObjectWithID, ITTMetaObjectWithFieldValues
    {
        IList<ITTMetaAttachment> AttachmentsToAdd { get; set; }
    }
}
