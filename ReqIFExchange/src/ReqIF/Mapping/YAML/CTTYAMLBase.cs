/*
 * Shared ReqIF identity for YAML entries (name, description and ID) plus the order constants that
 * derived classes pass to CTTOrder. Each class's properties are sorted on their own, so equal
 * values in different classes do not clash.
 */
namespace ReqIFExchange.ReqIF.Mapping.YAML
{
    using ReqIFExchange.ReqIF.Types;

    using YamlDotNet.Serialization;

    /// <summary>
    /// Base element in a YAML file parsed by ReqIF Exchange.
    /// </summary>
    public class CTTYAMLBase
    {
        protected const int OrderBaseName = 1;
        protected const int OrderBaseDescription = 2;
        /// <summary>
        /// 99 places reqifID after the derived sections (orders 3 to 5) when properties are
        /// ordered.
        /// </summary>
        protected const int OrderBaseID = 99;

        

        protected const int OrderAttributeDefType = 3;
        protected const int OrderAttributeDefMapping = 4;

        protected const int OrderAttributeDefinitionEnumEnumeration = 5;
        protected const int OrderAttributeDefinitionMapping = 3;

        protected const int OrderSpecificationTypeFieldTypes = 3;
        
        
        
        protected const int OrderSpecObjectTypeMapping = 3;
        protected const int OrderSpecObjectTypeFieldTypes = 4;


        protected const int OrderSpecRelationTypeMapping = 3;
        protected const int OrderSpecRelationTypeFieldTypes = 4;
        

        [CTTOrder(OrderBaseID)]
        public string reqifID { get; set; } = string.Empty;

        public CTTYAMLBase()
        {

        }

        /// <summary>
        /// Copies identity from a ReqIF object, for building YAML from loaded ReqIF data.
        /// </summary>
        public CTTYAMLBase(CTTReqIFObject reqIFObject)
        {
            this.reqifName = reqIFObject.LongName;
            this.reqifDescription = reqIFObject.Description;
            this.reqifID = reqIFObject.ID;
        }

        [CTTOrder(OrderBaseName)]
        public string? reqifName { get; set; }

        [CTTOrder(OrderBaseDescription)]
        public string? reqifDescription { get; set; }

        /// <summary>
        /// The loader puts this identifier into its warnings about entries missing from the ReqIF
        /// data.
        /// </summary>
        public CTTReqIFIdentifier GetReqIFIdentifier()
        {
            return new CTTReqIFIdentifier(this.reqifID, this.reqifDescription, this.reqifName);
        }
    }
}
