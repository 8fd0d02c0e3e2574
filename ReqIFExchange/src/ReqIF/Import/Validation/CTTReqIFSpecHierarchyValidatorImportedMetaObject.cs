using PELROBEXDotNetCore;
using ReqIFExchange.MetaObjects;
using ReqIFExchange.ReqIF.Types;

namespace ReqIFExchange.ReqIF.Import.Validation
{
    /// <summary>
    /// Validates that a spec hierarchy corresponds to a successfully imported spec object.
    /// </summary>
    public class CTTReqIFSpecHierarchyValidatorImportedMetaObject : CTTReqIFSpecHierarchyValidatorAbstract
    {
        readonly CTTImportMetaObjects metaObjects;

        /// <summary>
        /// Creates a new instance of this validator.
        /// </summary>
        /// <param name="metaObjects">Meta data interface to access provided meta data objects during the import.</param>
        public CTTReqIFSpecHierarchyValidatorImportedMetaObject(CTTImportMetaObjects metaObjects)
        {
            this.metaObjects = metaObjects;
        }
        
        /// <summary>
        /// This method validates that a spec hierarchy's corresponding spec object has been successfully imported. 
        /// </summary>
        /// <param name="inSpecHierarchy">The spec hierarchy to run the validation on.</param>
        /// <param name="importLog">The import log to keep track of the result.</param>
        public override bool Validate(CTTReqIFSpecHierarchy inSpecHierarchy, CTTReqIFImportLog importLog)
        {
            bool success = true;

            var specObject = inSpecHierarchy.GetSpecObject();
            var requirement = metaObjects.GetRequirement(specObject?.ID);

            // Hierarchies without a spec object or requirement were already reported before the
            // import, so they pass here to avoid a second log entry.
            if ((specObject != null) && (requirement != null))
            {
                string failureReason = "";

                // A finished status alone is not enough; the record ID must also be valid, which
                // the next branch checks.
                if (requirement.Status != ObjectStatus.Finished)
                {
                    success = false;
                    failureReason = $"ReqIF '{inSpecHierarchy.Identifier}' SpecHierarchy references the '{specObject.Identifier}' SpecObject, " +
                        $"which failed to import.";
                }
                else if(!requirement.ALMID.IsValidRecordID())
                {
                    success = false;
                    failureReason = $"ReqIF '{inSpecHierarchy.Identifier}' SpecHierarchy references the '{specObject.Identifier}' SpecObject, " +
                        $"which reports a status of {requirement.Status}, but " +
                        $" an invalid {Resources.PELROBEXProductName} record id of {requirement.ALMID}.";
                }

                if (!success)
                {
                    failureReason += $" '{inSpecHierarchy.Identifier}' SpecHierarchy and its {inSpecHierarchy.GetFullChildCount()} children " +
                        $"were not imported.";

                    importLog.AddError(failureReason, MessageSource.HelixPELROBEX, MessageResolution.NotImported);
                }
            }

            return success;
        }
    }
}
