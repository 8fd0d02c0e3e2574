namespace ReqIFExchange.ReqIF.Types;

/// <summary>
/// An interface that represents a ReqIF header.  It is used to unify common operations on ReqIF headers whether they
/// are the actual simple ReqIF headers or the imported ReqIF headers.
/// </summary>
public interface ITTReqIFHeader
{
    /// <summary>
    /// The ReqIF header title.
    /// </summary>
    string Title { get; }

    /// <summary>
    /// The ReqIF header identifier.
    /// </summary>
    string ID { get; }

    /// <summary>
    /// The ReqIF header comment.
    /// </summary>
    string Comment { get; }

} // interface ITTReqIFHeader
