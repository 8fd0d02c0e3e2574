/*
 * Gives a YAML property its sort position for CTTOrderedTypeInspector; without an argument the
 * value is OrderNotSet (-1), which sorts before order 1.
 */
namespace ReqIFExchange.ReqIF.Mapping.YAML
{
    using System;

    using YamlDotNet.Core.Tokens;
    using YamlDotNet.Serialization;

    public class CTTOrderAttribute : System.Attribute
    {
        public const int OrderNotSet = -1;

        public int OrderValue { get; set; } = OrderNotSet;

        public CTTOrderAttribute(int order)
        {
            this.OrderValue = order;
        }

        public CTTOrderAttribute()
        {
            this.OrderValue = OrderNotSet;
        }
    }
}
