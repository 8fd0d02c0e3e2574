// Stand-in for the outside ReqIF reader library (no registry serves it): only the members the service calls.
namespace ReqIFSharp;

/// <summary>An element with IS-EDITABLE; IsEditableSpecified tells whether the attribute was there.</summary>
public abstract class AccessControlledElement : Identifiable
{
    public bool IsEditable { get; set; }

    public bool IsEditableSpecified { get; set; }
}
