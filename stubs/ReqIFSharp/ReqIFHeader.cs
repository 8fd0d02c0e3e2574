// Stand-in for the outside ReqIF reader library (no registry serves it): only the members the service calls.
namespace ReqIFSharp;

/// <summary>REQ-IF-HEADER.</summary>
public class ReqIFHeader
{
    public string Identifier { get; set; }

    public string Title { get; set; }

    public string Comment { get; set; }
}
