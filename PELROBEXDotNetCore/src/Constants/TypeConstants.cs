namespace PELROBEXDotNetCore.Constants;

public static class TypeConstants
{
    /// <summary>
    /// The subtype that stands for all items of a table.
    /// </summary>
    public static readonly RecordID ANY_ITEM = new RecordID(0);
}
