/*
 * Supplies the labels and counts for the import result report's count table. The document and
 * requirement labels come from the server's field labels, and the link label is fixed. The counts
 * are taken from the import's meta objects.
 */
using ReqIFExchange.MetaObjects;
using ReqIFExchange.ReqIF.Import;
using System.Collections.Generic;
using System.Linq;

namespace ReqIFExchange.Pages.ImportResultReport
{
    public class CTTReqIFImportResultReportCountTableModel
    {
        public CTTReqIFImportResultReportCountTableModel(ITTReqIFImportData importData)
        {
            this.RequirementDocumentLabel = importData.ExistingDataLookup.FieldLabelLookup.Documents_UP;
            this.RequirementLabel = importData.ExistingDataLookup.FieldLabelLookup.Requirements_UP;
            this.LinkLabel = "Links";

            this.RequirementDocumentCount = BuildItemCount(importData.MetaObjects.GetRequirementDocuments());
            this.RequirementCount = BuildItemCount(importData.MetaObjects.GetRequirements());
            this.LinkCount = BuildItemCount(importData.MetaObjects.GetLinks());
        }

        public string RequirementDocumentLabel { get; }
        public int RequirementDocumentCount { get; }

        public string RequirementLabel { get; }
        public int RequirementCount { get; }

        public string LinkLabel { get; }
        public int LinkCount { get; }

        private int BuildItemCount<T>(ICollection<T> metaItemList) where T : ITTMetaObject
        {
            // Only items whose status is Finished are counted; items in any other status add
            // nothing to the totals.
            return metaItemList.Count(metaItem => metaItem.Status == ObjectStatus.Finished);
        }
    }
}
