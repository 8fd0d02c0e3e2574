// Stand-in for the outside ReqIF reader library (no registry serves it): only the members the service calls.
using System.Xml.Serialization;

namespace ReqIFSharp;

/// <summary>SPEC-HIERARCHY; Root is the enclosing specification at every depth.</summary>
public class SpecHierarchy : AccessControlledElement
{
    [XmlIgnore]
    public Specification Root { get; set; }

    public SpecObject Object { get; set; }

    public bool IsTableInternal { get; set; }

    public List<AttributeDefinition> EditableAtts { get; } = new();

    public List<SpecHierarchy> Children { get; } = new();
}
