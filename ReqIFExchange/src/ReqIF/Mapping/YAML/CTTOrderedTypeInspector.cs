/*
 * Wraps another YamlDotNet type inspector and returns its properties sorted by their CTTOrder
 * value, so serialized keys follow those numbers. Properties without the attribute get
 * int.MaxValue and come last; OrderBy is stable, so ties keep the inner inspector's order. For
 * orders 99, none and 1, the result is 1, 99, then the unmarked property.
 */
namespace ReqIFExchange.ReqIF.Mapping.YAML
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using YamlDotNet.Serialization;
    using YamlDotNet.Serialization.TypeInspectors;

    public class CTTOrderedTypeInspector : TypeInspectorSkeleton
    {
        private readonly ITypeInspector innerTypeInspector;

        public CTTOrderedTypeInspector(ITypeInspector innerTypeInspector)
        {
            this.innerTypeInspector = innerTypeInspector;
        }

        public override IEnumerable<IPropertyDescriptor> GetProperties(Type type, object? container)
        {
            return innerTypeInspector.GetProperties(type, container)
                .OrderBy(x =>
                {
                    var property = type.GetProperty(x.Name);
                    var attribute = (CTTOrderAttribute?)Attribute.GetCustomAttribute(property!, typeof(CTTOrderAttribute));
                    return attribute?.OrderValue ?? int.MaxValue;
                });
        }
    }
}
