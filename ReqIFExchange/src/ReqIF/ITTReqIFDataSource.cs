using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.ReqIF.Types;
using System.Collections.Generic;

namespace ReqIFExchange.ReqIF
{
    /// <summary>
    /// An interface to the actual data that is contained within a ReqIFFile. The ReqIFFile's ReqIFDataSource interface is used
    /// as a common access point for all ReqIF files. It manages parsing order and knows when it is all right to traverse the
    /// set of ReqIF files.
    /// </summary>
    public interface ITTReqIFDataSource
    {
        string RootReqIFDirectory { get; }
        string OriginalReqIFFilename { get; }
        ITTReqIFHeader Header { get; }
        IReadOnlyList<CTTReqIFSpecObjectType> SpecObjectTypes { get; }
        IReadOnlyList<CTTReqIFSpecificationType> SpecificationTypes { get; }
        IReadOnlyList<CTTReqIFSpecRelationType> SpecRelationTypes { get; }
        IReadOnlyList<CTTReqIFSpecObject> SpecObjects { get; }
        IReadOnlyList<CTTReqIFSpecification> Specifications { get; }
        IReadOnlyList<CTTReqIFSpecRelation> SpecRelations { get; }
        CTTReqIFImportLog FileMessages { get; }

        IList<string> GetAllTypeIdentifiers();

        IEnumerable<ReqIFSharp.ReqIF> GetRawReqIF();
    }
}
