/*
 * A ReqIF file that loads into a sequence of ReqIFSharp ReqIF objects and keeps a message log.
 */
using ReqIFExchange.ReqIF.Import;
using System.Collections.Generic;

namespace ReqIFExchange.ReqIF
{
    public interface ITTReqIFFile
    {
        CTTReqIFImportLog FileMessages { get; }

        IEnumerable<ReqIFSharp.ReqIF> Load();
    }
}
