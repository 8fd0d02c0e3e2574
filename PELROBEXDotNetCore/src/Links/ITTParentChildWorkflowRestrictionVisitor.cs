/*
 * Visitor with one overload for parent restrictions and one for child restrictions.
 */
namespace PELROBEXDotNetCore.Links;

public interface ITTParentChildWorkflowRestrictionVisitor<TRETURN>
{
    TRETURN Visit(CTTParentWorkflowRestriction parentWorkflowRestriction);
    TRETURN Visit(CTTChildWorkflowRestriction childWorkflowRestriction);
}
