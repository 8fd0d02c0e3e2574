/*
 * Builds command and field security lookups from optional spawn parameters. Top-level entries are
 * added with a null subtype ID, then each subtype's entries are added with its own ID. Missing or
 * null parameters leave the lookups empty.
 */
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Security;
using ReqIFExchange.Controllers.Params;

namespace ReqIFExchange.Session;

public class CTTSessionSecurity
{
    /// <summary>
    /// Leaves both properties unassigned; a derived class must set them itself.
    /// </summary>
    protected CTTSessionSecurity()
    {
    }

    public CTTSessionSecurity(CTTSpawnSessionParamsSecurity? securityParams)
    {
        var commandSecurity = new CTTSecurityLookup();
        var fieldSecurity = new CTTFieldSecurityLookup();

        CommandSecurity = commandSecurity;
        FieldSecurity = fieldSecurity;

        if (securityParams?.commandSecurity != null)
        {
            // Null as the subtype ID marks these as the options not tied to any subtype.
            commandSecurity.AddSecurityOptions(securityParams.commandSecurity, null);
        }
        if (securityParams?.subTypeCommandSecurity != null)
        {
            foreach (var subtypeCmdSecurity in securityParams.subTypeCommandSecurity)
            {
                commandSecurity.AddSecurityOptions(subtypeCmdSecurity.subTypeSecurity, subtypeCmdSecurity.subtypeID);
            }
        }
        if (securityParams?.fieldSecurity?.list != null)
        {
            fieldSecurity.AddFieldSecurities(securityParams.fieldSecurity.list, null);
        }
        if (securityParams?.fieldSecurity?.subTypeLists != null)
        {
            if (securityParams.fieldSecurity.subTypeLists != null)
            {
                foreach (var subtypeFieldSecurity in securityParams.fieldSecurity.subTypeLists)
                {
                    fieldSecurity.AddFieldSecurities(subtypeFieldSecurity.list, subtypeFieldSecurity.subtypeID);
                }
            }
        }
    }

    public ITTFieldSecurityLookup FieldSecurity { get; protected set; }
    public ITTSecurityLookup CommandSecurity { get; protected set; }
}
