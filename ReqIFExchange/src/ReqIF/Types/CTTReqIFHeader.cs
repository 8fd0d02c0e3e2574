namespace ReqIFExchange.ReqIF.Types
{
	using ReqIFSharp;
	using System.Collections.Generic;

    /// <summary>
    /// Aggregates the headers of multiple CTTReqIFDataSources that
    /// are defined in the same .reqifz file container
    /// </summary>
    public class CTTAggregatedReqIFHeader : ITTReqIFHeader
    {
        private readonly List<ITTReqIFDataSource> documents;
        private string                             title;
        private string                             id;
        private string                             comment;

        /// <summary>
        /// The list is kept by reference and not copied. Each property caches its first hit, so
        /// documents added after the first read are not seen.
        /// </summary>
        public CTTAggregatedReqIFHeader(List<ITTReqIFDataSource> documents)
        {
            this.documents = documents;
        }

        /// <summary>
        ///     Returns the first title defined in one of the headers
        /// </summary>
        public string Title
        {
            get
            {
                // Only a null cache triggers a scan. When no header has a title, the result stays
                // null and every read scans the list again.
                if (title == null && documents != null)
                {
                    foreach (ITTReqIFDataSource doc in documents)
                    {
                        // Null and empty titles are skipped, so the first header with a non-empty
                        // title wins, in list order.
                        if (doc.Header?.Title?.Length > 0)
                        {
                            title = doc.Header?.Title;
                            break;
                        }
                    }
                }
                return title;
            }
        }

        /// <summary>
        ///     Returns the first id defined in one of the headers
        /// </summary>
        public string ID
        {
            get
            {
                // Same first-non-empty rule as Title, with a null result when no header has an ID.
                if (id == null && documents != null)
                {
                    foreach (ITTReqIFDataSource doc in documents)
                    {
                        if (doc.Header?.ID?.Length > 0)
                        {
                            id = doc.Header?.ID;
                            break;
                        }
                    }
                }
                return id;
            }
        }

        /// <summary>
        ///     Returns the first comment defined in one of the headers
        /// </summary>
        public string Comment
        {
            get
            {
                // Same first-non-empty rule as Title, with a null result when no header has a
                // comment.
                if (comment == null && documents != null)
                {
                    foreach (ITTReqIFDataSource doc in documents)
                    {
                        if (doc.Header?.Comment?.Length > 0)
                        {
                            comment = doc.Header?.Comment;
                            break;
                        }
                    }
                }
                return comment;
            }
        }
    }

    /// <summary>
    ///     Represents the header of an exchange document.
    /// </summary>
    /// <seealso cref="ReqIFExchange.ReqIF.Types.ITTReqIFHeader" />
    public class CTTReqIFHeader : ITTReqIFHeader
    {
        private readonly ReqIFHeader reqIFHeader;

        public CTTReqIFHeader(ReqIFHeader reqIFHeader)
        {
            this.reqIFHeader = reqIFHeader;
        }

        /// <summary>
        /// Unlike the aggregated header, this header never returns null. Missing values come back
        /// as an empty string.
        /// </summary>
        public string Title => reqIFHeader.Title ?? string.Empty;

        public string ID => reqIFHeader.Identifier ?? string.Empty;

        public string Comment => reqIFHeader.Comment ?? string.Empty;
    }
}
