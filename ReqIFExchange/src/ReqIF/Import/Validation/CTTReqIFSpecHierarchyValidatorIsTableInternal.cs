using PELROBEXDotNetCore;
using ReqIFExchange.ReqIF.Types;

namespace ReqIFExchange.ReqIF.Import.Validation
{
    /// <summary>
    /// Validates any table designation for the spec hierarchy.
    /// </summary>
    public class CTTReqIFSpecHierarchyValidatorIsTableInternal : CTTReqIFSpecHierarchyValidatorAbstract
    {
        /// <summary>
        /// This method validates that the spec hierarchy is not table internal since table definition is not explicitly supported for requirements.  
        /// </summary>
        /// <param name="inSpecHierarchy">The spec hierarchy to run the validation on.</param>
        /// <param name="importLog">The import log to keep track of the result.</param>
        public override bool Validate(CTTReqIFSpecHierarchy inSpecHierarchy, CTTReqIFImportLog importLog)
        {
            // Tables are flattened rather than rejected, so this is logged as auto-corrected and
            // never blocks the import.
            if (inSpecHierarchy.IsTableInternal())
            {
                importLog.AddWarning($"ReqIF '{inSpecHierarchy.Identifier}' SpecHierarchy is defined as a table, which is not supported by {Resources.PELROBEXProductName}.",
                    MessageSource.ReqIfFile, MessageResolution.AutoCorrected);
            }

            // alway returns true to continue processing other checks
            return true;
        }
    }
}
