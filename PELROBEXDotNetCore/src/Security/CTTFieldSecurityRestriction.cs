/*
 * Three access levels for a field; ReadWrite is 0, so it is the default.
 */
namespace PELROBEXDotNetCore.Security;

public enum CTTFieldSecurityRestriction
{
    ReadWrite = 0,
    ViewOnly = 1,
    Hidden = 2
}
