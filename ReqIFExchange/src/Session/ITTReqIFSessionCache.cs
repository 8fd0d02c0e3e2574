namespace ReqIFExchange.Session;

using ReqIFExchange.ReqIF;
using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.RPC;

/// <summary>
/// Define how the session cache is accessed from the controller.
/// </summary>
public interface ITTReqIFSessionCache
{
    /// <summary>
    /// Get or set the import data.
    /// </summary>
    ITTReqIFImportData ImportData { get; set; }

    /// <summary>
    /// Get the server data lookup.
    /// </summary>
    CTTServerDataLookup ServerDataLookup { get; }

    /// <summary>
    /// Add a ReqIF document.
    /// </summary>
    void AddReqIFDocument(CTTReqIFDocument document);

    /// <summary>
    /// Get a ReqIF document.
    /// </summary>
    CTTReqIFDocument GetReqIFDocument(CTTReqIFDocumentSessionIdentifier identifier);

} // interface ITTReqIFSessionCache
