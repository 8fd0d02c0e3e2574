namespace PELROBEXDotNetCore.Fields;

/// <summary>
/// Link fields are asked for under several tables; they all mean the link field table.
/// </summary>
internal static class CTTFieldTables
{
    public static TableID Normalize(TableID entityType) => entityType switch
    {
        TableID.Links or TableID.LinkFieldDefs => TableID.ReqIFLinkFields,
        _ => entityType
    };
}
