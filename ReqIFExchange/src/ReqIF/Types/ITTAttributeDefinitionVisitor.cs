namespace ReqIFExchange.ReqIF.Types;

/// <summary>
/// Interface: ITTAttributeDefinitionVisitor
/// Visitor pattern design: an interface  implementing this interface is implicitly passed to custom visit
/// methods that are specialized as needed for the specific AttributeDefinition subclasses.
/// 
/// Visitor pattern design - Note: there is a reason this is in a separate file away from the base ReqIF classes 
/// and subclasses: we don't want subclasses to have to be updated if this interface needs to change!
/// </summary> 
public interface ITTAttributeDefinitionVisitor<TRETURN>
{
    /// <summary>
    /// Visit an AttributeDefinitionBoolean object.
    /// </summary>
    TRETURN Visit(CTTReqIFAttributeDefinitionBoolean boolDefinition);

    /// <summary>
    /// Visit an AttributeDefinitionDate object.
    /// </summary>
    TRETURN Visit(CTTReqIFAttributeDefinitionDate dateDefinition);

    /// <summary>
    /// Visit an AttributeDefinitionEnumeration object.
    /// </summary>
    TRETURN Visit(CTTReqIFAttributeDefinitionEnumeration enumDefinition);

    /// <summary>
    /// Visit an AttributeDefinitionInteger object.
    /// </summary>
    TRETURN Visit(CTTReqIFAttributeDefinitionInteger intDefinition);

    /// <summary>
    /// Visit an AttributeDefinitionReal object.
    /// </summary>
    TRETURN Visit(CTTReqIFAttributeDefinitionReal realDefinition);

    /// <summary>
    /// Visit an AttributeDefinitionString object.
    /// </summary>
    TRETURN Visit(CTTReqIFAttributeDefinitionString stringDefinition);

    /// <summary>
    /// Visit an AttributeDefinitionXHTML object.
    /// </summary>
    TRETURN Visit(CTTReqIFAttributeDefinitionXHTML xhtmlDefinition);

} // interface ITTAttributeDefinitionVisitor
