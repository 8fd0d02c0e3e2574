// Stand-in for the outside ReqIF reader library (no registry serves it): only the members the service calls.
namespace ReqIFSharp;

/// <summary>SPECIFICATION with its top-level SPEC-HIERARCHY children.</summary>
public class Specification : SpecElementWithAttributes
{
    public SpecificationType Type { get; set; }

    public List<SpecHierarchy> Children { get; } = new();
}
