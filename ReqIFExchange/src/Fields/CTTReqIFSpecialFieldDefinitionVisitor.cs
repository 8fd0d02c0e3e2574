/*
 * Base visitor for ReqIF special fields: Visit returns DefaultReturn unless a subclass overrides
 * it.
 */
using PELROBEXDotNetCore.Fields;

namespace ReqIFExchange.Fields;

public class CTTReqIFSpecialFieldDefinitionVisitor<TRETURN> : CTTFieldDefinitionVisitor<TRETURN>, ITTReqIFSpecialFieldDefinitionVisitor<TRETURN>
{
	public virtual TRETURN Visit( CTTReqIFSpecialFieldDefinition specialFieldDefinition ) => DefaultReturn;
}
