using BelveNor.JsonTypes.RPC.Fields;

namespace ReqIFExchange.ReqIF.MetaObjects;

/// <summary>
/// A field value that is not sent to PELROBEX as part of a core item's fields.
/// </summary>
public class CTTReqIFNotRpcField : Field
{
    /// <summary>
    /// Marker type used to keep a value out of the fields sent with a core item.
    /// </summary>
    public CTTReqIFNotRpcField()
    {
    }
}
