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
    Edit,
    /// <summary>
    /// Typing a value by hand, whether adding or editing, so both restrictions apply.
    /// </summary>
    ManualEntry = 3
}
