/*
 * Abstract base for meta objects that wrap a core item record. A subclass sets the protected
 * CoreItem and fills FieldValues, then calls PopulateCoreItemFieldValues to copy the converted
 * fields into that record. ALMID reads and writes the record's id. PELROBEXIdentifier pairs ALMID
 * with the entity type. Equality and hashing rest only on MetaObjectID, which is taken from
 * CTTReqIFMetaObjectIdentifier.GetNextID when the object is constructed.
 */
using System;
using System.Collections.Generic;
using BelveNor.JsonTypes.RPC;
using BelveNor.JsonTypes.RPC.Fields;
using ReqIFExchange.MetaObjects;
using ReqIFExchange.ReqIF.Import;

namespace ReqIFExchange.ReqIF.MetaObjects;

public abstract class CTTReqIFMetaCoreItem : CTTReqIFBaseMetaObject, ITTMetaCoreItem
{
    #region properties

    public abstract string ForeignID { get; }

    public abstract string ForeignTypeID { get; }

    public IList<ITTMetaFieldValue> FieldValues { get; set; } = new List<ITTMetaFieldValue>();
    public IList<ITTMetaAttachment> AttachmentsToAdd { get; set; } = new List<ITTMetaAttachment>();

    public uint MetaObjectID { get; } = CTTReqIFMetaObjectIdentifier.GetNextID();

    #endregion

    public CTTReqIFMetaCoreItem(CTTReqIFImportData importData) : base(importData)
    {
    }

    #region ITTMetaCoreItem implementation

    #region properties

    public PELROBEXDotNetCore.Constants.RecordID ALMID
    {
        // With no CoreItem this reads as uint.MaxValue cast to RecordID, so callers get that value
        // instead of an exception.
        get => (PELROBEXDotNetCore.Constants.RecordID)(CoreItem?.id ?? uint.MaxValue);
        set
        {
            // Setting ALMID before a CoreItem exists is silently ignored.
            if (CoreItem != null)
            {
                CoreItem.id = (uint)value;
            }
        }
    }

    public virtual PELROBEXDotNetCore.CTTItemIdentifier PELROBEXIdentifier => new PELROBEXDotNetCore.CTTItemIdentifier(HALMEntityType, ALMID);

    protected CoreItem? CoreItem { get; set; }

    #endregion

    #region Equals and GetHashCode Override

    public override bool Equals(object? obj)
    {
        // Equality ignores ForeignID and the wrapped record; only MetaObjectID counts.
        return obj is CTTReqIFMetaCoreItem metaCoreItem && MetaObjectID == metaCoreItem.MetaObjectID;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(MetaObjectID);
    }

    #endregion

    /// <summary>
    /// Populates the CoreItem object with PELROBEX-mapped fields.
    /// </summary>
    protected void PopulateCoreItemFieldValues()
    {
        if (CoreItem != null)
        {
            // Replaces any earlier list, so each call rebuilds the fields from the current
            // FieldValues instead of appending.
            CoreItem.fields = new List<Field>(this.FieldValues.Count);
            foreach (ITTMetaFieldValue metaFieldValue in FieldValues)
            {
                Field? fieldValue = metaFieldValue.GetField();
                // Marker fields and values that failed to convert are left out of the record sent
                // to PELROBEX.
                if (fieldValue != null && fieldValue is not CTTReqIFNotRpcField)
                {
                    CoreItem.fields.Add(fieldValue);
                }
            }
        }
    }

    #endregion
}
