// Stand-in for the outside ReqIF reader library (no registry serves it): only the members the service calls.
namespace ReqIFSharp;

/// <summary>SPEC-RELATION.</summary>
public class SpecRelation : SpecElementWithAttributes
{
    public SpecRelationType Type { get; set; }

    public SpecObject Source { get; set; }

    public SpecObject Target { get; set; }
}
