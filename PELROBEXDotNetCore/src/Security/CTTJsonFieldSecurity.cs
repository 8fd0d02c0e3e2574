namespace PELROBEXDotNetCore.Security;

/// <summary>
/// One field's restrictions as the session request carries them.
/// </summary>
public class CTTJsonFieldSecurity
{
    public TableID entityType { get; set; }

    public int fieldID { get; set; }

    public CTTFieldSecurityRestriction addRestriction { get; set; }

    public CTTFieldSecurityRestriction editRestriction { get; set; }
}
