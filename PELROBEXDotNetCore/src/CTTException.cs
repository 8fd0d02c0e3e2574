namespace PELROBEXDotNetCore;

/// <summary>
/// Base of the product's own exceptions.
/// </summary>
public class CTTException : Exception
{
    public CTTException(string message) : base(message)
    {
    }

    public CTTException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
