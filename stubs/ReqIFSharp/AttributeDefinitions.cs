// Stand-in for the outside ReqIF reader library (no registry serves it): only the members the service calls.
using System.Xml.Serialization;

namespace ReqIFSharp;

/// <summary>ATTRIBUTE-DEFINITION-* with its TYPE; the seven kinds follow.</summary>
[XmlInclude(typeof(AttributeDefinitionBoolean)), XmlInclude(typeof(AttributeDefinitionDate)), XmlInclude(typeof(AttributeDefinitionEnumeration)),
 XmlInclude(typeof(AttributeDefinitionInteger)), XmlInclude(typeof(AttributeDefinitionReal)), XmlInclude(typeof(AttributeDefinitionString)),
 XmlInclude(typeof(AttributeDefinitionXHTML))]
public abstract class AttributeDefinition : AccessControlledElement
{
    public DatatypeDefinition DatatypeDefinition { get; set; }
}

public class AttributeDefinitionBoolean : AttributeDefinition { }

public class AttributeDefinitionDate : AttributeDefinition { }

public class AttributeDefinitionInteger : AttributeDefinition { }

public class AttributeDefinitionReal : AttributeDefinition { }

public class AttributeDefinitionString : AttributeDefinition { }

public class AttributeDefinitionXHTML : AttributeDefinition { }

public class AttributeDefinitionEnumeration : AttributeDefinition
{
    /// <summary>The same object as DatatypeDefinition, typed.</summary>
    [XmlIgnore]
    public DatatypeDefinitionEnumeration Type
    {
        get => DatatypeDefinition as DatatypeDefinitionEnumeration;
        set => DatatypeDefinition = value;
    }

    public bool IsMultiValued { get; set; }
}
