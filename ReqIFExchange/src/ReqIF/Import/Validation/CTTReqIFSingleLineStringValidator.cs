using PELROBEXDotNetCore.Fields;
using PELROBEXDotNetCore.Extensions;

namespace ReqIFExchange.ReqIF.Import.Validation
{
    /// <summary>
    /// Provides static methods to check and truncate values for all ReqIF/PELROBEX Single Line String field types.
    /// </summary>
    public static class CTTReqIFSingleLineStringValidator
    {
        /// <summary>
        /// Checks ReqIF value against PELROBEX field maximum length. Truncates value to maximum allowed length if necessary.
        /// </summary>
        /// <param name="attributeDefinitionIdentifier">Log identifier for ReqIF attribute.</param>
        /// <param name="fieldDefinition">PELROBEX field definition.</param>
        /// <param name="candidateValue">ReqIF value to check for truncation.</param>
        /// <param name="importLog">Logger.</param>
        /// <returns>Truncated ReqIF value.</returns>
        public static string CheckAndTruncateValue(CTTReqIFIdentifier attributeDefinitionIdentifier, CTTFieldDefinitionSingleLineString fieldDefinition, string candidateValue, CTTReqIFImportLog importLog)
        {
            // A value exactly at the maximum length passes unchanged; e.g. with MaxLength 10, an
            // 11-character value is cut to 10.
            if (candidateValue.Length > fieldDefinition.MaxLength)
            {
                var truncatedValue = candidateValue.TruncateAtLength(fieldDefinition.MaxLength);
                var message = $"ReqIF '{attributeDefinitionIdentifier}' value with a length of {candidateValue.Length} is longer than the maximum length of " +
                    $"{fieldDefinition.MaxLength} allowed by the '{fieldDefinition.LongName}' field and will be truncated to fit.";

                // Logged as an error even though the import goes on, with the resolution marking
                // that the value was corrected automatically.
                importLog.AddError(message, MessageSource.HelixPELROBEX, MessageResolution.AutoCorrected);
                candidateValue = truncatedValue;
            }

            return candidateValue;
        }

        /// <summary>
        /// Checks ReqIF value against PELROBEX field maximum length.
        /// </summary>
        /// <param name="attributeDefinitionIdentifier">Log identifier for ReqIF attribute.</param>
        /// <param name="fieldDefinition">PELROBEX field definition.</param>
        /// <param name="candidateValue">ReqIF value to check for truncation.</param>
        /// <param name="importLog">Logger.</param>
        /// <returns>True if value is valid, false if too long.</returns>
        public static bool CheckValue(CTTReqIFIdentifier attributeDefinitionIdentifier, CTTFieldDefinitionSingleLineString fieldDefinition, string candidateValue, CTTReqIFImportLog importLog)
        {
            var success = true;

            // Same length rule as CheckAndTruncateValue, but the value is rejected instead of
            // being shortened.
            if (candidateValue.Length > fieldDefinition.MaxLength)
            {
                var message = $"ReqIF '{attributeDefinitionIdentifier}' value with a length of {candidateValue.Length} is longer than the maximum length of " +
                    $"{fieldDefinition.MaxLength} allowed by the '{fieldDefinition.LongName}' field and will not be imported.";

                importLog.AddError(message, MessageSource.HelixPELROBEX, MessageResolution.NotImported);
                success = false;
            }

            return success;
        }
    }
}
