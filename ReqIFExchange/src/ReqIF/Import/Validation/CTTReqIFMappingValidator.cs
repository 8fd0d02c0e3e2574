using ReqIFExchange.ReqIF.Mapping;
using ReqIFExchange.ReqIF.Types;
using ReqIFExchange.RPC;

namespace ReqIFExchange.ReqIF.Import.Validation
{
    /// <summary>
    /// Provides validation for a Import Mapping that has gone through automatic and manual mapping.  
    /// </summary>
    public class CTTReqIFMappingValidator : ITTReqIFMappingValidator
    {
        /// <summary>
        /// Attribute and type checks are delegated to separate validators that share the same
        /// server lookup data.
        /// </summary>
        readonly CTTReqIFAttributeDefinitionValidator attributeValidator;
        readonly CTTReqIFTypeMappingValidator typeValidator;

        /// <summary>
        /// Creates a new instance of this validator.
        /// </summary>
        /// <param name="serverDataLookup">Provides lookup of field and menu data from the target PELROBEX server.</param>
        public CTTReqIFMappingValidator(CTTServerDataLookup serverDataLookup)
        {
            attributeValidator = new CTTReqIFAttributeDefinitionValidator(serverDataLookup);
            // The type validator needs only the field labels, which it uses for the wording of its
            // messages.
            typeValidator = new CTTReqIFTypeMappingValidator(serverDataLookup.FieldLabelLookup);

            // A fresh log is created per validator instance; callers can replace it through the
            // setter.
            ImportLog = new CTTReqIFImportLog();
        }

        /// <summary>
        /// The reqif import log for logging indentified issues while validationg a mapping.
        /// </summary>
        public CTTReqIFImportLog ImportLog { get; set; }

        /// <summary>
        /// Processes the incoming ReqIF <see cref="CTTReqIFAttributeDefinition"/> and 
        /// validates the <see cref="CTTReqIFFieldMapping"/> between it and any 
        /// mapped PELROBEX field. 
        /// </summary>
        /// <param name="attributeDefinition">A ReqIF Attribute Definition.</param>
        /// <param name="fieldMapping">
        /// A Mapping object between a ReqIF Attribute Definition and an 
        /// PELROBEX field. 
        /// </param>
        public void ProcessAttribute(CTTReqIFAttributeDefinition attributeDefinition, CTTReqIFFieldMapping fieldMapping)
        {
            attributeValidator.ProcessAttribute(attributeDefinition, fieldMapping);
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
            // Requirement and document type mappings currently pass through to handlers that log
            // nothing.
            typeValidator.ProcessType(specObjectType, requirementMapping);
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
            typeValidator.ProcessType(specificationType, documentMapping);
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
            typeValidator.ProcessType(specRelationType, linkMapping);
        }
    }
}
