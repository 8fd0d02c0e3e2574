using System;
using PELROBEXDotNetCore.Links;
using ReqIFExchange.ReqIF.Mapping;
using ReqIFExchange.ReqIF.Types;

namespace ReqIFExchange.ReqIF.Import.Validation
{
    /// <summary>
    /// Provides validation for ReqIF to PELROBEX type mappings.
    /// </summary>
    public class CTTReqIFTypeMappingValidator
    {
        readonly PELROBEXDotNetCore.Fields.ITTFieldLabelLookup fieldLabelLookup;

        /// <summary>
        /// Creates a new instance of this validator.
        /// </summary>
        /// <param name="fieldLabelLookup">Field label lookup instance to resolve field labels.</param>
        public CTTReqIFTypeMappingValidator(PELROBEXDotNetCore.Fields.ITTFieldLabelLookup fieldLabelLookup)
        {
            this.fieldLabelLookup = fieldLabelLookup;
        }

        /// <summary>
        /// Processes the incoming ReqIF <see cref="CTTReqIFSpecObjectType"/> and 
        /// validates the <see cref="CTTReqIFRequirementTypeMapping"/> between it and any 
        /// mapped PELROBEX requirement type. 
        /// </summary>
        /// <param name="specObjectType">A ReqIF SpecObject Type.</param>
        /// <param name="requirementMapping">
        /// A Mapping object between a ReqIF SpecObject type and an 
        /// PELROBEX requirement type. 
        /// </param>
        public void ProcessType(CTTReqIFSpecObjectType specObjectType, CTTReqIFRequirementTypeMapping requirementMapping)
        {
        }

        /// <summary>
        /// Processes the incoming ReqIF <see cref="CTTReqIFSpecRelationType"/> and 
        /// validates the <see cref="CTTReqIFLinkTypeMapping"/> between it and any 
        /// mapped PELROBEX link definition.
        /// </summary>
        /// <param name="specRelationType">A ReqIF SpecRelation Type.</param>
        /// <param name="linkMapping">
        /// A Mapping object between a ReqIF SpecRelation type and an 
        /// PELROBEX link definition. 
        /// </param>
        public void ProcessType(CTTReqIFSpecRelationType specRelationType, CTTReqIFLinkTypeMapping linkMapping)
        {
            ValidateParentChildLinkDefinitionMapping(linkMapping);
            ValidateLinkDefinitionWorksWithSupportedItems(linkMapping);
        }

        /// <summary>
        /// Processes the incoming ReqIF <see cref="CTTReqIFSpecificationType"/> and 
        /// validates the <see cref="CTTReqIFDocumentTypeMapping"/> between it and any 
        /// mapped PELROBEX document type. 
        /// </summary>
        /// <param name="specificationType">A ReqIF Specification Type.</param>
        /// <param name="documentMapping">
        /// A Mapping object between a ReqIF Specification type and an 
        /// PELROBEX document type. 
        /// </param>
        public void ProcessType(CTTReqIFSpecificationType specificationType, CTTReqIFDocumentTypeMapping documentMapping)
        {

        }

        private void ValidateParentChildLinkDefinitionMapping(CTTReqIFLinkTypeMapping linkMapping)
        {
            if (linkMapping?.PELROBEXType != null)
            {
                // Any link definition that is not parent/child counts as peer, which ReqIF
                // relations cannot use.
                if (!(linkMapping.PELROBEXType is CTTParentChildLinkDefinition))
                {
                    linkMapping.TypeMappingLog.AddError("ReqIF '" + linkMapping.ReqIFType.DisplayName +
                        "' relation was mapped to a " + PELROBEXDotNetCore.Resources.PELROBEXProductName + " peer link definition. " +
                        "ReqIF relations must be mapped to parent/child link definitions.");
                }
            }
        }

        private void ValidateLinkDefinitionWorksWithSupportedItems(CTTReqIFLinkTypeMapping linkMapping)
        {
            if (linkMapping?.PELROBEXType != null)
            {
                // The link definition must accept requirements, because ReqIF relations
                // join spec objects imported as requirements.
                if (!linkMapping.PELROBEXType.SupportsType(CTTPeerLinkDefinition.LinkableTypes.Requirements))
                {
                    linkMapping.TypeMappingLog.AddError("ReqIF '" + linkMapping.ReqIFType.LongName + "' relation was mapped to a " +
                        PELROBEXDotNetCore.Resources.PELROBEXProductName + " link definition that does not support " + fieldLabelLookup.Requirements_LP +
                        ".");
                }
            }
        }
    }
}
