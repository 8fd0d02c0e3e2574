namespace PELROBEXDotNetCore.Security;

/// <summary>
/// Says whether a field restriction is being applied while adding an item or while editing one.
/// </summary>
public enum CTTFieldSecurityMode
{
    /// <summary>
    /// Zero is Invalid, so an uninitialised value is never taken for Add or Edit.
    /// </summary>
    Invalid = 0,
    Add,
    Edit
}
