using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Constants;

namespace ReqIFExchange.MetaObjects
{
    /// <summary>
    /// Meta objects are objects that represent higher fidelity objects that represent Helix PELROBEX and ReqIF objects
    /// throughout the import process. These meta objects allow entire documents and all of their children and fields
    /// to be loaded into memory in a manner that is convenient to navigate and enables quick caching. Meta objects are
    /// self-contained in that they know how to convert both to and from Helix RPC JSON responses.
    ///
    /// The import process will look at all of a document's descendants so that it can determine the original order of the
    /// descendants, is all descendants are contained in the ReqIF file, or only some, to identify links that are contained
    /// with the document, e.t.c
    /// </summary>
    public interface ITTMetaObjectWithID : ITTMetaObject
    {
        /// <summary>
        /// ForeignID and ForeignTypeID are plain strings, unlike the typed ALMID and
        /// PELROBEXIdentifier.
        /// </summary>
        string ForeignID { get; }
        string ForeignTypeID { get; }
        /// <summary>
        /// The only settable identifier here; ForeignID, PELROBEXIdentifier and MetaObjectID are
        /// read-only and fixed by each implementation.
        /// </summary>
        RecordID ALMID { get; set; }
        CTTItemIdentifier PELROBEXIdentifier { get; }
        uint MetaObjectID { get; }
    }
}
