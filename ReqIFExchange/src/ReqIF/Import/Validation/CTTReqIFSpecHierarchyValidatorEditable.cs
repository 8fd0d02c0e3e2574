using ReqIFExchange.ReqIF.Types;

namespace ReqIFExchange.ReqIF.Import.Validation
{
    /// <summary>
    /// Validates any read only designation for the spec hierarchy.
    /// </summary>
    /// <remarks>Read only is not explictly supported at the spec hierarchy level.
    /// An informational message is logged but no normalization is applied.</remarks>
    public class CTTReqIFSpecHierarchyValidatorEditable : CTTReqIFSpecHierarchyValidatorAbstract
    {
        /// <summary>
        /// This method validates that the spec hierarchy is not read only since read only is not explicitly supported for requirements.  
        /// </summary>
        /// <param name="inSpecHierarchy">The spec hierarchy to run the validation on.</param>
        /// <param name="importLog">The import log to keep track of the result.</param>
        public override bool Validate(CTTReqIFSpecHierarchy inSpecHierarchy, CTTReqIFImportLog importLog)
        {
            // Informational only; the hierarchy is still imported as editable.
            if (!inSpecHierarchy.IsEditable())
            {
                importLog.AddInformation($"{inSpecHierarchy.Identifier} SpecHierarchy is set to read only. This setting will be ignored.",
                   MessageSource.ReqIfFile, MessageResolution.NoChange);
            }

            // always returns true to continue processing other checks
            return true;
        }
    }
}
