/*
 * Collects the meta objects gathered for an import: requirements, documents, links, pending menu
 * items and per-document node lists, each in its own dictionary. Requirements, documents and links
 * are keyed by foreign ID, menu items by menu ID plus item name, and node lists by their owning
 * document. The Add methods throw on a repeated key, except AddMenuItem, which reports duplicates
 * through its return value. Most getters hand out the dictionaries' live values, so later
 * additions show up in collections already returned.
 */
using PELROBEXDotNetCore.Constants;
using PELROBEXDotNetCore.Fields.Menus;
using System.Collections.Generic;
using System.Linq;

namespace ReqIFExchange.MetaObjects
{
    public class CTTImportMetaObjects
    {
        private readonly Dictionary<string, ITTMetaRequirement> requirements = new Dictionary<string, ITTMetaRequirement>();
        private readonly Dictionary<string, ITTMetaDocument> documents = new Dictionary<string, ITTMetaDocument>();
        private readonly Dictionary<(RecordID menuID, string itemName), CTTMenuItem> menuItems = new Dictionary<(RecordID, string), CTTMenuItem>();
        private readonly Dictionary<ITTMetaDocument, IList<ITTMetaDocumentNode>> documentNodes = new Dictionary<ITTMetaDocument, IList<ITTMetaDocumentNode>>();
        private readonly Dictionary<string, ITTMetaLink> links = new Dictionary<string, ITTMetaLink>();

        /// <summary>
        /// Sum of TotalNodeCount over every top-level node passed to AddDocumentNodes; it only
        /// grows.
        /// </summary>
        public uint TotalDocumentNodeCount { get; private set; }

        /// <summary>
        /// Links, menu items and document nodes on their own do not count as something to import.
        /// </summary>
        public bool HasMetaObjectsToImport()
            => this.requirements.Any() || this.documents.Any();

        public void AddRequirement(ITTMetaRequirement requirement)
        {
            // Dictionary.Add throws ArgumentException when the same foreign ID is added twice.
            this.requirements.Add(requirement.ForeignID, requirement);
        }

        public ITTMetaRequirement GetRequirement(string foreignID)
        {
            this.requirements.TryGetValue(foreignID, out ITTMetaRequirement requirement);
            // Returns null when the foreign ID is unknown.
            return requirement;
        }

        public ICollection<ITTMetaRequirement> GetRequirements()
        {
            return this.requirements.Values;
        }

        public void AddRequirementDocument(ITTMetaDocument document)
        {
            this.documents.Add(document.ForeignID, document);
        }

        public ITTMetaDocument GetRequirementDocument(string foreignID)
        {
            this.documents.TryGetValue(foreignID, out ITTMetaDocument document);
            return document;
        }

        public ICollection<ITTMetaDocument> GetRequirementDocuments()
        {
            return this.documents.Values;
        }

        public bool AddMenuItem(RecordID menuID, CTTMenuItem menuItem)
        {
            return this.menuItems.TryAdd((menuID, menuItem.Name), menuItem);  // TryAdd will return true only if the item is added for the first time
        }

        public CTTMenuItem GetPendingMenuItem(RecordID menuID, string itemName)
        {
            this.menuItems.TryGetValue((menuID, itemName), out CTTMenuItem menuItem);
            return menuItem;
        }

        public Dictionary<RecordID, System.Collections.Generic.ICollection<CTTMenuItem>> GetPendingMenus()
        {
            var pendingItems = new Dictionary<RecordID, ICollection<CTTMenuItem>>();
            // Regroups the flat (menu ID, item name) keys into one list per menu. For example,
            // keys (M1, "A"), (M1, "B") and (M2, "C") give M1 → [A, B] and M2 → [C]. A new
            // dictionary is built on each call.
            foreach(KeyValuePair<(RecordID menuID, string itemName), CTTMenuItem> menuItemEntry in this.menuItems)
            {
                pendingItems.TryGetValue(menuItemEntry.Key.menuID, out ICollection<CTTMenuItem> items);
                if(items == null)
                {
                    items = new List<CTTMenuItem>();
                    pendingItems[menuItemEntry.Key.menuID] = items;
                }
                items.Add(menuItemEntry.Value);
            }
            return pendingItems;
        }

        public void AddDocumentNodes(ITTMetaDocument document, IList<ITTMetaDocumentNode> newDocumentNodes)
        {
            // Add runs first, so a document that is already present throws before its nodes are
            // counted a second time.
            this.documentNodes.Add(document, newDocumentNodes);
            foreach (ITTMetaDocumentNode docNode in newDocumentNodes)
            {
                // Example: two top-level nodes whose TotalNodeCount values are 3 and 5 raise the
                // total by 8.
                this.TotalDocumentNodeCount += docNode.TotalNodeCount;
            }
        }

        public Dictionary<ITTMetaDocument, IList<ITTMetaDocumentNode>> GetDocumentNodes()
        {
            return this.documentNodes;
        }

        public void AddLink(ITTMetaLink link)
        {
            this.links.Add(link.ForeignID, link);
        }

        public ICollection<ITTMetaLink> GetLinks()
        {
            return this.links.Values;
        }
    }
}
