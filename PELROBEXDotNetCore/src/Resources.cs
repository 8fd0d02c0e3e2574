namespace PELROBEXDotNetCore;

public static class Resources
{
    /// <summary>
    /// The product's display name used in messages.
    /// </summary>
    public static string PELROBEXProductName => "PELROBEX";
}
