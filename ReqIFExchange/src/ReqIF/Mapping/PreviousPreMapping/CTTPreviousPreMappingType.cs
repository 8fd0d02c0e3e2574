using PELROBEXDotNetCore;

namespace ReqIFExchange.ReqIF.Mapping.PreviousPreMapping
{
    /// <summary>
    /// Provide the PELROBEX type mapping for ReqIF types.
    /// </summary>
    public class CTTPreviousPreMappingType : ITTPreMappingType
    {

        /// <summary>
        /// The identifier has already been checked to exist in the project when built by the
        /// previous-mapping lookup.
        /// </summary>
        public CTTPreviousPreMappingType(CTTTypeIdentifier typeIdentifier)
        {
            TypeIdentifier = typeIdentifier;
        }

        /// <summary>
        /// The HALM project type identifier to map to.
        /// </summary>
        public CTTTypeIdentifier TypeIdentifier { get; }
    }
}
