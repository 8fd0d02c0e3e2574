using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Constants;
using ReqIFExchange.MetaObjects;
using ReqIFExchange.ReqIF.Import;

namespace ReqIFExchange.ReqIF.MetaObjects
{
    /// <summary>
    /// Common state for imported objects. Status starts as Pending and the foreign system name
    /// is fixed as "ReqIF".
    /// </summary>
    public abstract class CTTReqIFBaseMetaObject : ITTMetaObject
    {
        public CTTReqIFBaseMetaObject(CTTReqIFImportData importData)
        {
            ImportData = importData;
        }

        public virtual ObjectStatus Status { get; set; } = ObjectStatus.Pending;

        public abstract TableID HALMEntityType { get; }

        public string ForeignName => "ReqIF";

        public abstract string ForeignTypeName { get; }

        protected CTTReqIFImportData ImportData { get; set; }
    }
}
