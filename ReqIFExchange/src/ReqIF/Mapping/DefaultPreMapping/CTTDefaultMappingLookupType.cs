/*
 * Pre-mapping type that only carries the type identifier given at construction.
 */
using PELROBEXDotNetCore;

namespace ReqIFExchange.ReqIF.Mapping.DefaultPreMapping
{
    public class CTTDefaultMappingLookupType : ITTPreMappingType
    {
        public CTTDefaultMappingLookupType(CTTTypeIdentifier typeIdentifier)
        {
            TypeIdentifier = typeIdentifier;
        }

        public CTTTypeIdentifier TypeIdentifier { get; }
    }
}
