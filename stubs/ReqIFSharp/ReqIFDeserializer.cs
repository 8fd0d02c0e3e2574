// Stand-in for the outside ReqIF reader library (no registry serves it): only the members the service calls.
using System.Xml;
using System.Xml.Linq;

namespace ReqIFSharp;

/// <summary>
/// Reads a ReqIF 1.x file (namespace http://www.omg.org/spec/ReqIF/20110401/reqif.xsd) into a finished object graph.
/// References are resolved within the file; a SPEC-OBJECT-REF that points outside it becomes a bare SpecObject with
/// that identifier. Malformed XML, a wrong root element, a missing mandatory reference or a bad value throws.
/// </summary>
public class ReqIFDeserializer
{
    private static readonly XNamespace Ns = "http://www.omg.org/spec/ReqIF/20110401/reqif.xsd";

    private Dictionary<string, Identifiable> index;

    public IEnumerable<ReqIF> Deserialize(string fileUri)
    {
        index = new Dictionary<string, Identifiable>();
        // This stub loads fileUri as one XML document and always returns a list of one ReqIF,
        // whereas ReqIFSharp also accepts a .reqifz archive and can return one ReqIF for each
        // ReqIF file inside it.
        XElement root = XDocument.Load(fileUri, LoadOptions.PreserveWhitespace).Root;
        if (root.Name != Ns + "REQ-IF")
        {
            throw new XmlException($"'{Path.GetFileName(fileUri)}' is not a ReqIF 1.x document: its root element is {root.Name}.");
        }

        XElement header = root.Element(Ns + "THE-HEADER")?.Element(Ns + "REQ-IF-HEADER");
        var reqIF = new ReqIF
        {
            Lang = (string)root.Attribute(XNamespace.Xml + "lang"),
            TheHeader = new ReqIFHeader
            {
                Identifier = (string)header?.Attribute("IDENTIFIER"),
                Title = (string)header?.Element(Ns + "TITLE"),
                Comment = (string)header?.Element(Ns + "COMMENT"),
            },
        };
        reqIF.ToolExtension.AddRange(Children(root, "TOOL-EXTENSIONS").Select(_ => new ReqIFToolExtension()));

        // Sections are read in the order of their references, whatever their order in the file.
        XElement content = root.Element(Ns + "CORE-CONTENT")?.Element(Ns + "REQ-IF-CONTENT");
        reqIF.CoreContent = new ReqIFContent { DocumentRoot = reqIF };
        reqIF.CoreContent.DataTypes.AddRange(Children(content, "DATATYPES").Select(ReadDatatype));
        reqIF.CoreContent.SpecTypes.AddRange(Children(content, "SPEC-TYPES").Select(ReadSpecType));
        reqIF.CoreContent.SpecObjects.AddRange(Children(content, "SPEC-OBJECTS").Select(e =>
            ReadValues(Identify(new SpecObject { Type = Ref<SpecObjectType>(e, "TYPE") }, e), e)));
        reqIF.CoreContent.Specifications.AddRange(Children(content, "SPECIFICATIONS").Select(ReadSpecification));
        reqIF.CoreContent.SpecRelations.AddRange(Children(content, "SPEC-RELATIONS").Select(e =>
            ReadValues(Identify(new SpecRelation
            {
                Type = Ref<SpecRelationType>(e, "TYPE"),
                Source = Ref<SpecObject>(e, "SOURCE", true),
                Target = Ref<SpecObject>(e, "TARGET", true),
            }, e), e)));
        return new List<ReqIF> { reqIF };
    }

    private static IEnumerable<XElement> Children(XElement element, string wrapper)
    {
        return element?.Element(Ns + wrapper)?.Elements() ?? Enumerable.Empty<XElement>();
    }

    private T Identify<T>(T identifiable, XElement element) where T : Identifiable
    {
        identifiable.Identifier = (string)element.Attribute("IDENTIFIER")
            ?? throw new XmlException($"{element.Name.LocalName} has no IDENTIFIER.");
        identifiable.LongName = (string)element.Attribute("LONG-NAME");
        identifiable.Description = (string)element.Attribute("DESC");
        string lastChange = (string)element.Attribute("LAST-CHANGE");
        if (lastChange != null)
        {
            identifiable.LastChange = XmlConvert.ToDateTime(lastChange, XmlDateTimeSerializationMode.Utc);
        }
        if (!index.TryAdd(identifiable.Identifier, identifiable))
        {
            throw new XmlException($"The identifier '{identifiable.Identifier}' is used twice.");
        }
        if (identifiable is AccessControlledElement accessControlled && element.Attribute("IS-EDITABLE") is XAttribute isEditable)
        {
            accessControlled.IsEditableSpecified = true;
            accessControlled.IsEditable = (bool)isEditable;
        }
        return identifiable;
    }

    /// <summary>Resolves the *-REF inside the given child element; optional refs may be absent.</summary>
    private T Ref<T>(XElement element, string wrapper, bool optional = false) where T : Identifiable
    {
        XElement reference = element.Element(Ns + wrapper)?.Elements().FirstOrDefault();
        if (reference == null)
        {
            return optional ? null : throw new XmlException($"{element.Name.LocalName} '{(string)element.Attribute("IDENTIFIER")}' has no {wrapper}.");
        }
        return Resolve<T>(reference);
    }

    private IEnumerable<T> Refs<T>(XElement wrapper) where T : Identifiable
    {
        return wrapper?.Elements().Select(Resolve<T>).ToList() ?? new List<T>();
    }

    private T Resolve<T>(XElement reference) where T : Identifiable
    {
        string id = reference.Value.Trim();
        if (index.TryGetValue(id, out Identifiable found) && found is T resolved)
        {
            return resolved;
        }
        // Spec objects may live in another file of the same exchange.
        if (typeof(T) == typeof(SpecObject) && found == null)
        {
            return (T)(Identifiable)new SpecObject { Identifier = id };
        }
        throw new XmlException($"{reference.Name.LocalName} '{id}' does not resolve to a {typeof(T).Name}.");
    }

    private DatatypeDefinition ReadDatatype(XElement element)
    {
        DatatypeDefinition datatype = element.Name.LocalName switch
        {
            "DATATYPE-DEFINITION-BOOLEAN" => new DatatypeDefinitionBoolean(),
            "DATATYPE-DEFINITION-DATE" => new DatatypeDefinitionDate(),
            "DATATYPE-DEFINITION-ENUMERATION" => new DatatypeDefinitionEnumeration(),
            "DATATYPE-DEFINITION-INTEGER" => new DatatypeDefinitionInteger(),
            "DATATYPE-DEFINITION-REAL" => new DatatypeDefinitionReal(),
            "DATATYPE-DEFINITION-STRING" => new DatatypeDefinitionString { MaxLength = (int?)element.Attribute("MAX-LENGTH") ?? 0 },
            "DATATYPE-DEFINITION-XHTML" => new DatatypeDefinitionXHTML(),
            _ => throw new XmlException($"Unknown datatype {element.Name.LocalName}."),
        };
        Identify(datatype, element);
        if (datatype is DatatypeDefinitionEnumeration enumeration)
        {
            enumeration.SpecifiedValues.AddRange(Children(element, "SPECIFIED-VALUES")
                .Select(e => Identify(new EnumValue { DataTpeDefEnum = enumeration }, e)));
        }
        return datatype;
    }

    private SpecType ReadSpecType(XElement element)
    {
        SpecType specType = element.Name.LocalName switch
        {
            "SPEC-OBJECT-TYPE" => new SpecObjectType(),
            "SPECIFICATION-TYPE" => new SpecificationType(),
            "SPEC-RELATION-TYPE" => new SpecRelationType(),
            "RELATION-GROUP-TYPE" => new RelationGroupType(),
            _ => throw new XmlException($"Unknown spec type {element.Name.LocalName}."),
        };
        Identify(specType, element);
        specType.SpecAttributes.AddRange(Children(element, "SPEC-ATTRIBUTES").Select(ReadAttributeDefinition));
        return specType;
    }

    private AttributeDefinition ReadAttributeDefinition(XElement element)
    {
        AttributeDefinition definition = element.Name.LocalName switch
        {
            "ATTRIBUTE-DEFINITION-BOOLEAN" => new AttributeDefinitionBoolean(),
            "ATTRIBUTE-DEFINITION-DATE" => new AttributeDefinitionDate(),
            "ATTRIBUTE-DEFINITION-ENUMERATION" => new AttributeDefinitionEnumeration
            {
                IsMultiValued = (bool?)element.Attribute("MULTI-VALUED") ?? false,
                Type = Ref<DatatypeDefinitionEnumeration>(element, "TYPE"),
            },
            "ATTRIBUTE-DEFINITION-INTEGER" => new AttributeDefinitionInteger(),
            "ATTRIBUTE-DEFINITION-REAL" => new AttributeDefinitionReal(),
            "ATTRIBUTE-DEFINITION-STRING" => new AttributeDefinitionString(),
            "ATTRIBUTE-DEFINITION-XHTML" => new AttributeDefinitionXHTML(),
            _ => throw new XmlException($"Unknown attribute definition {element.Name.LocalName}."),
        };
        definition.DatatypeDefinition = Ref<DatatypeDefinition>(element, "TYPE");
        return Identify(definition, element);
    }

    private T ReadValues<T>(T owner, XElement element) where T : SpecElementWithAttributes
    {
        owner.Values.AddRange(Children(element, "VALUES").Select(ReadValue));
        return owner;
    }

    private AttributeValue ReadValue(XElement element)
    {
        XAttribute theValue = element.Attribute("THE-VALUE");
        AttributeValue value = element.Name.LocalName switch
        {
            "ATTRIBUTE-VALUE-BOOLEAN" => new AttributeValueBoolean { TheValue = (bool)theValue },
            "ATTRIBUTE-VALUE-DATE" => new AttributeValueDate { TheValue = XmlConvert.ToDateTime((string)theValue, XmlDateTimeSerializationMode.Utc) },
            "ATTRIBUTE-VALUE-ENUMERATION" => new AttributeValueEnumeration(),
            "ATTRIBUTE-VALUE-INTEGER" => new AttributeValueInteger { TheValue = (long)theValue },
            "ATTRIBUTE-VALUE-REAL" => new AttributeValueReal { TheValue = (double)theValue },
            "ATTRIBUTE-VALUE-STRING" => new AttributeValueString { TheValue = (string)theValue },
            "ATTRIBUTE-VALUE-XHTML" => new AttributeValueXHTML
            {
                TheValue = string.Concat(element.Element(Ns + "THE-VALUE")?.Nodes().Select(n => n.ToString(SaveOptions.DisableFormatting)) ?? [])
            },
            _ => throw new XmlException($"Unknown attribute value {element.Name.LocalName}."),
        };
        value.AttributeDefinition = Ref<AttributeDefinition>(element, "DEFINITION");
        if (value is AttributeValueEnumeration enumeration)
        {
            enumeration.Values.AddRange(Refs<EnumValue>(element.Element(Ns + "VALUES")));
        }
        return value;
    }

    private Specification ReadSpecification(XElement element)
    {
        var specification = ReadValues(Identify(new Specification { Type = Ref<SpecificationType>(element, "TYPE") }, element), element);
        specification.Children.AddRange(Children(element, "CHILDREN").Select(e => ReadHierarchy(e, specification)));
        return specification;
    }

    private SpecHierarchy ReadHierarchy(XElement element, Specification root)
    {
        var hierarchy = Identify(new SpecHierarchy
        {
            Root = root,
            Object = Ref<SpecObject>(element, "OBJECT"),
            IsTableInternal = (bool?)element.Attribute("IS-TABLE-INTERNAL") ?? false,
        }, element);
        hierarchy.EditableAtts.AddRange(Refs<AttributeDefinition>(element.Element(Ns + "EDITABLE-ATTS")));
        hierarchy.Children.AddRange(Children(element, "CHILDREN").Select(e => ReadHierarchy(e, root)));
        return hierarchy;
    }
}
