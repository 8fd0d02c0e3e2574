// Stand-in for the outside ReqIF reader library (no registry serves it): only the members the service calls.
using System.Xml.Serialization;

namespace ReqIFSharp;

/// <summary>DATATYPE-DEFINITION-*; the seven kinds follow.</summary>
[XmlInclude(typeof(DatatypeDefinitionBoolean)), XmlInclude(typeof(DatatypeDefinitionDate)), XmlInclude(typeof(DatatypeDefinitionEnumeration)),
 XmlInclude(typeof(DatatypeDefinitionInteger)), XmlInclude(typeof(DatatypeDefinitionReal)), XmlInclude(typeof(DatatypeDefinitionString)),
 XmlInclude(typeof(DatatypeDefinitionXHTML))]
public abstract class DatatypeDefinition : Identifiable
{
}

public class DatatypeDefinitionBoolean : DatatypeDefinition { }

public class DatatypeDefinitionDate : DatatypeDefinition { }

public class DatatypeDefinitionInteger : DatatypeDefinition { }

public class DatatypeDefinitionReal : DatatypeDefinition { }

public class DatatypeDefinitionXHTML : DatatypeDefinition { }

public class DatatypeDefinitionString : DatatypeDefinition
{
    public int MaxLength { get; set; }
}

public class DatatypeDefinitionEnumeration : DatatypeDefinition
{
    public List<EnumValue> SpecifiedValues { get; } = new();
}
