/*
 * A workflow restriction that hands itself to a visitor through a generic Accept.
 */
namespace PELROBEXDotNetCore.Links;

public interface ITTParentChildWorkflowRestriction
{
    TRETURN Accept<TRETURN>(ITTParentChildWorkflowRestrictionVisitor<TRETURN> visitor);
}
