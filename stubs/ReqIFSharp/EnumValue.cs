// Stand-in for the outside ReqIF reader library (no registry serves it): only the members the service calls.
using System.Xml.Serialization;

namespace ReqIFSharp;

/// <summary>ENUM-VALUE; DataTpeDefEnum (spelled so by the callers) is its enumeration datatype.</summary>
public class EnumValue : Identifiable
{
    [XmlIgnore]
    public DatatypeDefinitionEnumeration DataTpeDefEnum { get; set; }
}
