// Stand-in for the outside ReqIF reader library (no registry serves it): only the members the service calls.
namespace ReqIFSharp;

/// <summary>An element with IDENTIFIER, LONG-NAME, DESC and LAST-CHANGE (UTC).</summary>
public abstract class Identifiable
{
    public string Identifier { get; set; }

    public string LongName { get; set; }

    public string Description { get; set; }

    public DateTime LastChange { get; set; } = DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);
}
