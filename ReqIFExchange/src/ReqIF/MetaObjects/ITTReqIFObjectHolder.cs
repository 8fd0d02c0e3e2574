namespace ReqIFExchange.ReqIF.MetaObjects;

using ReqIFExchange.ReqIF.Types;

/// <summary>
/// Class: ITTReqIFObjectHolder
/// Define a marker interface that indicates support for having the base ReqIF object set.
/// Use for internal context passing while mapping metaobjects to model objects.
/// </summary>
public interface ITTReqIFObjectHolder
{
    /// <summary>
    /// Set the base ReqIF object.
    /// </summary>
    void SetReqIFObject(CTTReqIFObject? value);

    /// <summary>
    /// Get the base ReqIF object.
    /// </summary>
    CTTReqIFObject? GetReqIFObject();

} // interface ITTReqIFObjectHolder
