// Stand-in for the outside ReqIF reader library (no registry serves it): only the members the service calls.
using System.Xml.Serialization;

namespace ReqIFSharp;

/// <summary>A spec type with its SPEC-ATTRIBUTES; the four kinds of SPEC-TYPES follow.</summary>
[XmlInclude(typeof(SpecObjectType)), XmlInclude(typeof(SpecificationType)), XmlInclude(typeof(SpecRelationType)), XmlInclude(typeof(RelationGroupType))]
public abstract class SpecType : Identifiable
{
    public List<AttributeDefinition> SpecAttributes { get; } = new();
}

public class SpecObjectType : SpecType { }

public class SpecificationType : SpecType { }

public class SpecRelationType : SpecType { }

public class RelationGroupType : SpecType { }
