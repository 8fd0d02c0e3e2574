// Stand-in for the outside ReqIF reader library (no registry serves it): only the members the service calls.
using System.Xml.Serialization;

namespace ReqIFSharp;

/// <summary>REQ-IF-CONTENT: every list is empty after construction.</summary>
public class ReqIFContent
{
    [XmlIgnore]
    public ReqIF DocumentRoot { get; set; }

    public List<DatatypeDefinition> DataTypes { get; } = new();

    public List<SpecType> SpecTypes { get; } = new();

    public List<SpecObject> SpecObjects { get; } = new();

    public List<Specification> Specifications { get; } = new();

    public List<SpecRelation> SpecRelations { get; } = new();
}
