/*
 * Request body that creates an import session. The session controller hands the whole object to
 * the new session's client context and passes reqIFFileName to the ReqIF loader as the original
 * file name. Nested security types carry command and field permissions, each at a general level
 * and per subtype.
 */
using System.Collections.Generic;
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Security;

namespace ReqIFExchange.Controllers.Params
{
    public class CTTSpawnSessionParams
    {
        public string reqIFDirectory { get; set; }
        public string pelrobexAuthToken { get; set; }
        public string username { get; set; }
        public string reqIFFileName { get; set; }
        public string localeName { get; set; }
        public string timeZoneID { get; set; }
        public int secondsFromGMTOffset { get; set; }
        public CTTSpawnSessionParamsSecurity security { get; set; }
    }

    /// <summary>
    /// Permissions for the session: commandSecurity is a flat list of flags, while the subtype
    /// command rules and the field rules are kept in separate collections.
    /// </summary>
    public class CTTSpawnSessionParamsSecurity
    {
        public IList<bool> commandSecurity { get; set; }
        public IList<CTTSpawnSessionParamsSubtypeCmdSecurity> subTypeCommandSecurity { get; set; }
        public CTTSpawnSessionParamsSecurityFieldSecurityCollection fieldSecurity { get; set; }
    }

    /// <summary>
    /// Command flags that apply only to the subtype given by subtypeID.
    /// </summary>
    public class CTTSpawnSessionParamsSubtypeCmdSecurity
    {
        public uint subtypeID { get; set; }
        public IList<bool> subTypeSecurity { get; set; }
    }

    public class CTTSpawnSessionParamsSecurityFieldSecurityCollection
    {
        public IList<CTTJsonFieldSecurity> list { get; set; }
        public IList<CTTSpawnSessionParamsSecuritySubtypeFieldSecurity> subTypeLists { get; set; }
    }

    /// <summary>
    /// Field security list for one subtype of one entity type; entityType and subtypeID together
    /// select which.
    /// </summary>
    public class CTTSpawnSessionParamsSecuritySubtypeFieldSecurity
    {
        public TableID entityType { get; set; }
        public uint subtypeID { get; set; }
        public IList<CTTJsonFieldSecurity> list { get; set; }
    }
}
