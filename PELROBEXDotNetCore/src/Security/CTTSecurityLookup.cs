using PELROBEXDotNetCore.Constants;

namespace PELROBEXDotNetCore.Security;

/// <summary>
/// Command permissions as lists of flags indexed by CTTCommandSecurity: one general list and one
/// list per subtype. A command is allowed when the general list allows it and, for a subtype
/// that has a list, that list allows it too. A missing flag denies.
/// </summary>
public class CTTSecurityLookup : ITTSecurityLookup
{
    private readonly Dictionary<RecordID, IList<bool>> subtypeOptions = new();
    private IList<bool> generalOptions;

    /// <summary>
    /// A null subtype sets the general list.
    /// </summary>
    public void AddSecurityOptions(IList<bool> options, RecordID subtypeID)
    {
        if (subtypeID == null)
        {
            generalOptions = options;
        }
        else
        {
            subtypeOptions[subtypeID] = options;
        }
    }

    public bool CanUserDo(CTTCommandSecurity commandSecurity, RecordID subTypeID = null)
    {
        if (commandSecurity == CTTCommandSecurity.NoRestriction)
        {
            return true;
        }
        bool allowed = IsAllowed(generalOptions, commandSecurity);
        if (allowed && subTypeID != null && subtypeOptions.TryGetValue(subTypeID, out var options))
        {
            allowed = IsAllowed(options, commandSecurity);
        }
        return allowed;
    }

    private static bool IsAllowed(IList<bool> options, CTTCommandSecurity commandSecurity) =>
        options != null && (int)commandSecurity < options.Count && options[(int)commandSecurity];
}
