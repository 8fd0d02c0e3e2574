namespace ReqIFExchange.ReqIF.Sanitizer;

using ReqIFExchange.ReqIF.Import;

/// <summary>
/// The ITTReqIFSanitizer defines the interface that customer-provided sanitizers (executed just after reading
/// the original ReqIF document, just before mapping it to the ReqIF C# object libraryl) must conform to.
/// </summary>
public interface ITTReqIFSanitizer
{
    /// <summary>
    /// Sanitize the ReqIF document represented by the full, original incoming ReqIF file path 
    /// and the contents at that path.
    /// </summary>
    /// <param name="filePath">the full ReqIF file path</param>
    /// <param name="fileContents">the contents at that path</param>
    void Sanitize(string filePath, ref string fileContents);

} // interface ITTReqIFSanitizer
