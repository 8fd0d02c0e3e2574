namespace PELROBEXDotNetCore.Constants;

/// <summary>
/// The item tables the mapping targets are built for.
/// </summary>
public static class PELROBEXDefinedTypes
{
    public const TableID TT_REQUIREMENT = TableID.Requirements;
    public const TableID TT_REQUIREMENT_DOCUMENT = TableID.RequirementDocuments;
    public const TableID TT_LINK = TableID.Links;
    /// <summary>
    /// The table whose field definitions are the link fields.
    /// </summary>
    public const TableID TT_PEER_LINK = TableID.ReqIFLinkFields;
}
