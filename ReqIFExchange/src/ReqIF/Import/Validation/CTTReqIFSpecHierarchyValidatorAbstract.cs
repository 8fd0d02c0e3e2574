using ReqIFExchange.ReqIF.Types;

namespace ReqIFExchange.ReqIF.Import.Validation
{
    /// <summary>
    /// Abstract class to support individual validators for spec hierarchy mappings.
    /// </summary>
    public abstract class CTTReqIFSpecHierarchyValidatorAbstract
    {
        /// <summary>
        /// This method validates a ReqIFSpecHierarchy before import into PELROBEX.
        /// </summary>
        /// <param name="inSpecHierarchy">The spec hierarchy to run the validation on.</param>
        /// <param name="importLog">The import log to keep track of the result.</param>
        /// <returns>True if processing may continue, false otherwise.</returns>
        public abstract bool Validate(CTTReqIFSpecHierarchy inSpecHierarchy, CTTReqIFImportLog importLog);
    }
}
