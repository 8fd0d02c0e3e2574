using PELROBEXDotNetCore;
using ReqIFExchange.MetaObjects;
using ReqIFExchange.ReqIF.Types;

namespace ReqIFExchange.ReqIF.Import.Validation
{
    /// <summary>
    /// Validates that a spec hierarchy belongs to a document that was successfully imported.
    /// </summary>
    public class CTTReqIFSpecHierarchyValidatorImportedDocument : CTTReqIFSpecHierarchyValidatorAbstract
    {
        readonly CTTImportMetaObjects metaObjects;

        /// <summary>
        /// Creates a new instance of this validator.
        /// </summary>
        /// <param name="metaObjects">Meta data interface to access provided meta data objects during the import.</param>
        public CTTReqIFSpecHierarchyValidatorImportedDocument(CTTImportMetaObjects metaObjects)
        {
            this.metaObjects = metaObjects;
        }
        /// <summary>
        /// This method validates that a spec hierarchy's parent specification, i.e. the top ancestor of the spec hierarchy,
        /// was imported. Issue will be logged as errors. 
        /// </summary>
        /// <param name="inSpecHierarchy">The spec hierarchy to run the validation on.</param>
        /// <param name="importLog">The import log to keep track of the result.</param>
        public override bool Validate(CTTReqIFSpecHierarchy inSpecHierarchy, CTTReqIFImportLog importLog)
        {
            bool success = true;

            // The lookup uses the top-level specification the hierarchy belongs to, not its own
            // ID.
            var document = metaObjects.GetRequirementDocument(inSpecHierarchy.ParentSpecificationID.ReqIFID);

            // A missing document is not treated as a failure here.
            if (document != null)
            {
                string failureReason = "";

                if (document.Status != ObjectStatus.Finished)
                {
                    success = false;
                    failureReason = $"ReqIF '{inSpecHierarchy.Identifier}' SpecHierarchy references the '{inSpecHierarchy.ParentSpecificationID}' Specification, " +
                        $"which failed to import.";
                }
                else if (!document.ALMID.IsValidRecordID())
                {
                    success = false;
                    failureReason = $"ReqIF '{inSpecHierarchy.Identifier}' SpecHierarchy references the '{inSpecHierarchy.ParentSpecificationID}' Specification, " +
                        $"which reports a status of {document.Status}, but " +
                        $"an invalid {Resources.PELROBEXProductName} record id of {document.ALMID}.";
                }

                if (!success)
                {
                    failureReason += $" '{inSpecHierarchy.Identifier}' SpecHierarchy and its {inSpecHierarchy.GetFullChildCount()} children " +
                        $"will not be imported.";

                    importLog.AddError(failureReason, MessageSource.HelixPELROBEX, MessageResolution.NotImported);
                }
            }

            return success;
        }
    }
}
