/*
 * Supplies a do-nothing implementation of the attribute definition visitor. Every Visit overload
 * ignores its argument and returns the one value fixed at construction, whichever of the seven
 * attribute definition kinds dispatched to it through AcceptVisitor. It can be used as is to get a
 * constant answer for any attribute, or be derived from.
 */
using PELROBEXDotNetCore.Fields;
using ReqIFExchange.ReqIF.Mapping.YAML;
using ReqIFExchange.ReqIF.Types.DataTypes;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types
{
    /// <summary>
    /// Base class for a ReqIF attribute definition visitor.
    ///
    /// It will return a constant value for all the ReqIF Attribute visit.
    /// </summary>
    /// <see cref="ITTAttributeDefinitionVisitor{TRETURN}"/>
    /// <see cref="CTTReqIFAttributeDefinitionXHTML"/>
    /// <see cref="CTTReqIFAttributeDefinitionString"/>
    /// <see cref="CTTReqIFAttributeDefinitionReal"/>
    /// <see cref="CTTReqIFAttributeDefinitionInteger"/>
    /// <see cref="CTTReqIFAttributeDefinitionEnumeration"/>
    /// <see cref="CTTReqIFAttributeDefinitionDate"/>
    /// <see cref="CTTReqIFAttributeDefinitionBoolean"/>
    public class CTTAttributeDefinitionVisitorBase<TRETURN> : ITTAttributeDefinitionVisitor<TRETURN>
    {
        /// <summary>
        /// The value every Visit overload returns. It is shared by all of them and is not changed
        /// after construction.
        /// </summary>
        private readonly TRETURN defaultReturn;

        /// <summary>
        /// Leaves defaultReturn at default(TRETURN), so a bool visitor answers false, an int
        /// visitor 0, and a reference-type visitor null.
        /// </summary>
        public CTTAttributeDefinitionVisitorBase()
        {
        }

        public CTTAttributeDefinitionVisitorBase(TRETURN defaultReturn)
        {
            this.defaultReturn = defaultReturn;
        }

        /// <summary>
        /// Each overload below has this same body. The argument is never read, so the answer never
        /// depends on the attribute's content.
        /// </summary>
        public TRETURN Visit(CTTReqIFAttributeDefinitionBoolean boolDefinition)
        {
            return this.defaultReturn;
        }

        public TRETURN Visit(CTTReqIFAttributeDefinitionDate dateDefinition)
        {
            return this.defaultReturn;
        }

        public TRETURN Visit(CTTReqIFAttributeDefinitionEnumeration enumDefinition)
        {
            return this.defaultReturn;
        }

        public TRETURN Visit(CTTReqIFAttributeDefinitionInteger intDefinition)
        {
            return this.defaultReturn;
        }

        public TRETURN Visit(CTTReqIFAttributeDefinitionReal realDefinition)
        {
            return this.defaultReturn;
        }

        public TRETURN Visit(CTTReqIFAttributeDefinitionString stringDefinition)
        {
            return this.defaultReturn;
        }

        public TRETURN Visit(CTTReqIFAttributeDefinitionXHTML xhtmlDefinition)
        {
            return this.defaultReturn;
        }
    }
}
