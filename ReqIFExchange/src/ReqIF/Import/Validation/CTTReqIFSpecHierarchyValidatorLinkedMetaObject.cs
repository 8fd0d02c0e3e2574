using ReqIFExchange.MetaObjects;
using ReqIFExchange.ReqIF.Types;

namespace ReqIFExchange.ReqIF.Import.Validation
{
    /// <summary>
    /// Validates that a spec hierarchy refers to an imported meta object.
    /// </summary>
    public class CTTReqIFSpecHierarchyValidatorLinkedMetaObject : CTTReqIFSpecHierarchyValidatorAbstract
    {
        readonly CTTImportMetaObjects metaObjects;

        /// <summary>
        /// Creates a new instance of this validator.
        /// </summary>
        /// <param name="metaObjects">Meta data interface to access provided meta data objects during the import.</param>
        public CTTReqIFSpecHierarchyValidatorLinkedMetaObject(CTTImportMetaObjects metaObjects)
        {
            this.metaObjects = metaObjects;
        }

        /// <summary>
        /// This method validates that a spec hierarchy is imported by confirming it refers to a spec object
        /// that also imports. Logs any issues as errors. 
        /// </summary>
        /// <param name="inSpecHierarchy">The spec hierarchy to run the validation on.</param>
        /// <param name="importLog">The import log to keep track of the result.</param>
        public override bool Validate(CTTReqIFSpecHierarchy inSpecHierarchy, CTTReqIFImportLog importLog)
        {
            bool success = true;

            var specObject = inSpecHierarchy.GetSpecObject();
            var requirement = metaObjects.GetRequirement(specObject?.ID);

            // Stays empty when both checks pass, since the log entry is written only on failure.
            string failureReason = "";
            
            // A missing spec object is checked first so that specObject.Identifier is never read
            // from null.
            if (specObject == null)
            {
                success = false;
                failureReason = $"ReqIF '{inSpecHierarchy.Identifier}' SpecHierarchy may be malformed and does not reference a SpecObject.";
            }
            else if (requirement == null)
            {
                success = false;
                failureReason = $"ReqIF '{inSpecHierarchy.Identifier}' SpecHierarchy references the '{specObject.Identifier}' SpecObject, " +
                    $"which is not being imported.";
            }

            if (!success)
            {
                // The child count is added because rejecting this hierarchy also drops its whole
                // subtree.
                failureReason += $" '{ inSpecHierarchy.Identifier}' SpecHierarchy and its {inSpecHierarchy.GetFullChildCount()} children " +
                    $"will not be imported.";

                importLog.AddError(failureReason, MessageSource.ReqIfFile, MessageResolution.NotImported);
            }

            return success;
        }
    }
}
