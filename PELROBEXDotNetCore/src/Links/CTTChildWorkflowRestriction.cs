/*
 * Child workflow restriction whose Accept calls the visitor's Visit for this type.
 */
namespace PELROBEXDotNetCore.Links;

public class CTTChildWorkflowRestriction : ITTParentChildWorkflowRestriction
{
    public TRETURN Accept<TRETURN>(ITTParentChildWorkflowRestrictionVisitor<TRETURN> visitor) => visitor.Visit(this);
}
