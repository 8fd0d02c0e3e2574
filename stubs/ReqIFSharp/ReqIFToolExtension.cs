// Stand-in for the outside ReqIF reader library (no registry serves it): only the members the service calls.
namespace ReqIFSharp;

/// <summary>REQ-IF-TOOL-EXTENSION; its tool-specific content is not kept.</summary>
public class ReqIFToolExtension
{
}
