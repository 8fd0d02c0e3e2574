namespace PELROBEXDotNetCore.Security;

/// <summary>
/// The restrictions of one field when adding and when editing an item.
/// </summary>
public class CTTFieldSecurity
{
    public CTTFieldSecurity(CTTFieldSecurityRestriction addRestriction, CTTFieldSecurityRestriction editRestriction)
    {
        AddRestriction = addRestriction;
        EditRestriction = editRestriction;
    }

    public CTTFieldSecurityRestriction AddRestriction { get; }

    public CTTFieldSecurityRestriction EditRestriction { get; }

    /// <summary>
    /// ManualEntry gets the more restrictive of the two.
    /// </summary>
    public CTTFieldSecurityRestriction GetRestriction(CTTFieldSecurityMode securityMode) => securityMode switch
    {
        CTTFieldSecurityMode.Add => AddRestriction,
        CTTFieldSecurityMode.Edit => EditRestriction,
        CTTFieldSecurityMode.ManualEntry => (CTTFieldSecurityRestriction)Math.Max((int)AddRestriction, (int)EditRestriction),
        _ => throw new ArgumentOutOfRangeException(nameof(securityMode))
    };
}
