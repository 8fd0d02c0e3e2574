/*
 * Extends the field definition visitor with a Visit overload for CTTReqIFSpecialFieldDefinition
 * that returns TRETURN.
 */
using PELROBEXDotNetCore.Fields;

namespace ReqIFExchange.Fields
{
    public interface ITTReqIFSpecialFieldDefinitionVisitor<TRETURN> : ITTFieldDefinitionVisitor<TRETURN>
    {
        TRETURN Visit(CTTReqIFSpecialFieldDefinition specialFieldDefinition);
    }
}
