/*
 * State shared across an import: client localization, a lookup of existing server data, separate
 * import and validation logs, the mapping, the meta objects, the source directory, and file counts
 * for requirements, links and documents. ReqIFFileName and ReqIFMappingName are the only settable
 * members.
 */
using ReqIFExchange.Session;
using ReqIFExchange.RPC;
using ReqIFExchange.ReqIF.Mapping;
using ReqIFExchange.MetaObjects;

namespace ReqIFExchange.ReqIF.Import
{
    public interface ITTReqIFImportData
    {
        CTTClientLocalization ClientLocalization { get; }
        CTTServerDataLookup ExistingDataLookup { get; }
        CTTReqIFImportLog ImportLog { get; }
        CTTReqIFImportLog ValidationLog { get; }
        CTTReqIFMapping Mapping { get; }
        CTTImportMetaObjects MetaObjects { get; }
        string ReqIFDirectory { get; }
        string ReqIFFileName { get; set; }
        string ReqIFMappingName { get; set; }
        int RequirementFileCount { get; }
        int LinkFileCount { get; }
        int DocumentFileCount { get; }
    }
}
