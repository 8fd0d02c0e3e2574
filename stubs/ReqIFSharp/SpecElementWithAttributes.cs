// Stand-in for the outside ReqIF reader library (no registry serves it): only the members the service calls.
namespace ReqIFSharp;

/// <summary>An element with VALUES (spec object, specification, spec relation).</summary>
public abstract class SpecElementWithAttributes : Identifiable
{
    public List<AttributeValue> Values { get; } = new();
}
