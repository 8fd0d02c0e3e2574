// Stand-in for the outside ReqIF reader library (no registry serves it): only the members the service calls.
using System.Xml.Serialization;

namespace ReqIFSharp;

/// <summary>ATTRIBUTE-VALUE-* with its DEFINITION; the seven kinds follow.</summary>
[XmlInclude(typeof(AttributeValueBoolean)), XmlInclude(typeof(AttributeValueDate)), XmlInclude(typeof(AttributeValueEnumeration)),
 XmlInclude(typeof(AttributeValueInteger)), XmlInclude(typeof(AttributeValueReal)), XmlInclude(typeof(AttributeValueString)),
 XmlInclude(typeof(AttributeValueXHTML))]
public abstract class AttributeValue
{
    public AttributeDefinition AttributeDefinition { get; set; }
}

public class AttributeValueBoolean : AttributeValue
{
    public bool TheValue { get; set; }
}

public class AttributeValueDate : AttributeValue
{
    /// <summary>UTC.</summary>
    public DateTime TheValue { get; set; }
}

public class AttributeValueInteger : AttributeValue
{
    public long TheValue { get; set; }
}

public class AttributeValueReal : AttributeValue
{
    public double TheValue { get; set; }
}

public class AttributeValueString : AttributeValue
{
    public string TheValue { get; set; }
}

public class AttributeValueXHTML : AttributeValue
{
    /// <summary>The inner XML of THE-VALUE, as written.</summary>
    public string TheValue { get; set; }
}

public class AttributeValueEnumeration : AttributeValue
{
    /// <summary>The same object as AttributeDefinition, typed.</summary>
    [XmlIgnore]
    public AttributeDefinitionEnumeration Definition
    {
        get => AttributeDefinition as AttributeDefinitionEnumeration;
        set => AttributeDefinition = value;
    }

    /// <summary>The definition whose DEFAULT-VALUE this is; null for a value of an element.</summary>
    [XmlIgnore]
    public AttributeDefinitionEnumeration OwningDefinition { get; set; }

    public List<EnumValue> Values { get; } = new();
}
