// Stand-in for the outside ReqIF reader library (no registry serves it): only the members the service calls.
namespace ReqIFSharp;

/// <summary>SPEC-OBJECT.</summary>
public class SpecObject : SpecElementWithAttributes
{
    public SpecObjectType Type { get; set; }
}
