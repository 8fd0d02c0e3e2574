// Stand-in for the outside ReqIF reader library (no registry serves it): only the members the service calls.
namespace ReqIFSharp;

/// <summary>One ReqIF exchange document (REQ-IF). XmlSerializer writes it as a plain object graph; back references are ignored.</summary>
public class ReqIF
{
    public ReqIFHeader TheHeader { get; set; }

    public ReqIFContent CoreContent { get; set; }

    public List<ReqIFToolExtension> ToolExtension { get; set; } = new();

    public string Lang { get; set; }
}
