using System.Collections.Generic;

using ReqIFExchange.ReqIF.Types;
using ReqIFExchange.MetaObjects;


namespace ReqIFExchange.ReqIF.Import.Validation
{
    /// <summary>
    /// Runs multiple import validators for a given ReqIF Spec Hierarchy. 
    /// </summary>
    /// <remarks>This class manages multiple validator objects for different import operations as well as 
    /// also different validators within each of those operations.</remarks>
    public class CTTReqIFSpecHierarchyValidationManager
    {
        readonly CTTReqIFImportLog importLog;
        readonly CTTImportMetaObjects metaObjects;
        /// <summary>
        /// Stays null until one of the setup methods runs; each setup call replaces the whole list.
        /// </summary>
        List<CTTReqIFSpecHierarchyValidatorAbstract> validators;

        /// <summary>
        /// Creates a new SpecHierarchyValidation object.
        /// </summary>
        /// <param name="importLog">The import log to integrate results into.</param>
        /// <param name="metaObjects">Interface to extract meta objects generated during import process.</param>
        public CTTReqIFSpecHierarchyValidationManager(CTTReqIFImportLog importLog, CTTImportMetaObjects metaObjects)
        {
            this.importLog = importLog;
            this.metaObjects = metaObjects;
        }

        /// <summary>
        /// Sets up validation to primarily run prior to import.
        /// </summary>
        public void SetupForPreImportValidation()
        {
            // Pre-import set: the read-only and table checks only log and always pass, while the
            // linked meta object check can stop the hierarchy.
            validators = new()
            {
                new CTTReqIFSpecHierarchyValidatorEditable(),
                new CTTReqIFSpecHierarchyValidatorIsTableInternal(),
                new CTTReqIFSpecHierarchyValidatorLinkedMetaObject(metaObjects),
                new CTTReqIFSpecHierarchyValidatorObjectValues(metaObjects)
            };
        }
        /// <summary>
        /// Prepares the validators for the ReqIF SpecHierarchy import validation stage so they can be run individually or en-masse.
        /// </summary>
        public void SetupForImportValidation()
        {
            // Post-import set, which checks that the spec object and its parent document really
            // reached the server.
            validators = new()
            {          
                new CTTReqIFSpecHierarchyValidatorImportedMetaObject(metaObjects),
                new CTTReqIFSpecHierarchyValidatorImportedDocument(metaObjects)
            };
        }

        /// <summary>
        /// Validate an incoming ReqIF SpecHierarchy for importing based on the configured validators.
        /// </summary>
        /// <param name="specHierarchy">The ReqIF SpecHierarchy to validate.</param>
        /// <returns>Returns true if successfull, false otherwise.</returns>
        public bool RunValidators(CTTReqIFSpecHierarchy specHierarchy)
        {
            bool success = true;

            // Calling this before any setup is a usage error, so it throws instead of treating the
            // run as passed.
            if (validators == null)
            {
                var message = "Make sure to run one of the setup functions prior to calling RunValidators.";
                throw new System.InvalidOperationException(message);
            }

            foreach (var validator in validators)
            {
                // Short-circuits: once a validator fails, the later ones are not run, so they log
                // nothing for this hierarchy.
                success = success && validator.Validate(specHierarchy, importLog);
            }

            return success;
        }
    }

}
