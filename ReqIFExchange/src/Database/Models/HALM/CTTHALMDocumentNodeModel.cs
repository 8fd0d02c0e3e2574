/*
 * Stores one node of a HALM document: the document's data model and the node's id.
 */
using System.ComponentModel.DataAnnotations;

namespace ReqIFExchange.Database.Models.HALM
{
    public class CTTHALMDocumentNodeModel
    {
        [Key]
        public uint Id { get; set; }

        public CTTHALMDataModel Document { get; set; }
        public uint DocumentId { get; set; }

        public uint NodeId { get; set; }
    }
}
