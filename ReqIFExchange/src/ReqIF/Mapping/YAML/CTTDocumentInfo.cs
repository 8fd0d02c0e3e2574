namespace ReqIFExchange.ReqIF.Mapping.YAML
{
    using System.Collections.Generic;

    using YamlDotNet.Serialization;

    /// <summary>
    /// The document section: a single shared document type field, followed by per-document types.
    /// </summary>
    public class CTTDocumentInfo
    {
        protected const int OrderDocInfoMapping = 1;
        protected const int OrderDocInfoDocumentTypes = 2;

        /// <summary>
        /// YAML mapping of the field used to track the document type.
        /// </summary>
        [CTTOrder(OrderDocInfoMapping)]
        public CTTDocumentTypeField HALMMapping { get; set; } = new CTTDocumentTypeField();

        /// <summary>
        /// A list of document types (aka a ReqIF SpecificationType).
        /// </summary>
        [CTTOrder(OrderDocInfoDocumentTypes)]
        public List<CTTSpecificationType> documentTypes { get; set; } = new List<CTTSpecificationType>();
    }
}
