using System.Collections.Generic;
using System.Linq;
using ReqIFExchange.MetaObjects;
using ReqIFExchange.ReqIF.MetaObjects;
using ReqIFExchange.ReqIF.Types;

namespace ReqIFExchange.ReqIF.Import.Validation
{
    /// <summary>
    /// Validates any attributes values for a given spec objects and reports on any that are marked as read only.
    /// </summary>
    public class CTTReqIFSpecHierarchyValidatorObjectValues : CTTReqIFSpecHierarchyValidatorAbstract
    {
        readonly CTTImportMetaObjects metaObjects;

        /// <summary>
        /// Creates a new instance of this object.
        /// </summary>
        /// <param name="metaObjects">Interface to extract meta objects generated during import process.</param>
        public CTTReqIFSpecHierarchyValidatorObjectValues(CTTImportMetaObjects metaObjects)
        {
            this.metaObjects = metaObjects;
        }

        /// <summary>
        /// This method validates that any values from the spec object's attributes that are read only in the ReqIF spec 
        /// object are reported in the import log.
        /// </summary>
        /// <param name="inSpecHierarchy">The spec hierarchy to run the validation on.</param>
        /// <param name="importLog">The import log to keep track of the result.</param>
        public override bool Validate(CTTReqIFSpecHierarchy inSpecHierarchy, CTTReqIFImportLog importLog)
        {
            var specObject = inSpecHierarchy.GetSpecObject();
            // A hierarchy with no spec object gives a null ID; GetRequirement then decides what a
            // null ID returns, and a null requirement skips the check.
            var requirement = metaObjects.GetRequirement(specObject?.ID);

            if (requirement != null)
            {
                List<string> nonEditableAttributes = new();

                // Only ReqIF-sourced field values carry an attribute definition that can be tested
                // for editability.
                foreach (var fieldValue in requirement.FieldValues.OfType<CTTReqIFMetaFieldValue>())
                {
                    var attributeIdentifier = new CTTReqIFIdentifier(fieldValue.GetAttributeValue().AttributeDefinition);

                    if (!inSpecHierarchy.IsAttributeValueEditable(attributeIdentifier))
                    {
                        nonEditableAttributes.Add(attributeIdentifier.DisplayText);
                    }
                }

                // All read-only attributes are joined into one warning per hierarchy, not one
                // warning each.
                if (nonEditableAttributes.Count > 0)
                {
                    importLog.AddWarning($"{inSpecHierarchy.Identifier} SpecHierarchy has the following attribute values, which are set to read only. " +
                        $"This setting will be ignored: {string.Join(",", nonEditableAttributes)}",
                        MessageSource.ReqIfFile, MessageResolution.AutoCorrected);
                }
            }

            // alway returns true to continue processing other checks
            return true;
        }
    }
}
