using System;
using System.Collections.Generic;
using System.Linq;
using BelveNor.JsonTypes.RPC;
using BelveNor.JsonTypes.RPC.RM;
using ReqIFExchange.MetaObjects;
using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.ReqIF.Import.Validation;
using ReqIFExchange.ReqIF.Types;

namespace ReqIFExchange.ReqIF.MetaObjects;

/// <summary>
/// Wraps one spec hierarchy entry and, recursively, its children; pre-import validation runs on
/// construction and import validation runs in GetNode.
/// </summary>
public class CTTReqIFMetaDocumentNode : CTTReqIFBaseMetaObject, ITTMetaDocumentNode, ITTReqIFObjectHolder
{
    private CTTReqIFSpecHierarchyValidationManager validationManager;
    private CTTReqIFSpecHierarchy? specHierarchy;
    private Node? node;

    #region properties

    public uint MetaObjectID { get; private set; } = CTTReqIFMetaObjectIdentifier.GetNextID();
    public IList<ITTMetaDocumentNode> Children { get; set; }

    public string? ForeignID => specHierarchy?.ID;

    public string? ForeignTypeID => ForeignTypeName;

    #endregion

    /// <summary>
    /// The constructor which requires the calling code provides the parent document 
    /// and a specHierarchy Node. This executes the import validation pipeline on the
    /// document node object.
    /// </summary>
    /// <param name="parentDocument">An ITTMetaDocument object that is the parent of this hierarchy node.</param>
    /// <param name="specHierarchy">The root node of an ReqfIF document hierarchy.</param>
    public CTTReqIFMetaDocumentNode(
        ITTMetaDocument parentDocument,
        CTTReqIFSpecHierarchy specHierarchy,
        CTTReqIFImportData importData) : base(importData)
    {
        // The manager is created before SetReqIFObject because that call runs validators.
        this.validationManager = new CTTReqIFSpecHierarchyValidationManager(
            importData.ValidationLog,
            importData.MetaObjects);
        this.ParentMetaDocument = parentDocument;

        SetReqIFObject(specHierarchy);
    }

    public PELROBEXDotNetCore.Constants.RecordID ALMID
    {
        // Reads as uint.MaxValue until a node has been built.
        get => (PELROBEXDotNetCore.Constants.RecordID)(node?.id ?? uint.MaxValue);
        set
        {
            if (node != null)
            {
                node.id = (uint)value;
            }
        }
    }

    public PELROBEXDotNetCore.CTTItemIdentifier PELROBEXIdentifier => new PELROBEXDotNetCore.CTTItemIdentifier(HALMEntityType, ALMID);

    public override PELROBEXDotNetCore.TableID HALMEntityType => PELROBEXDotNetCore.TableID.nodes;

    public ITTMetaDocument ParentMetaDocument { get; private set; }

    /// <summary>
    /// Counts this node plus all descendants that passed pre-import validation; for a root with two
    /// leaf children it is 3.
    /// </summary>
    public uint TotalNodeCount { get; private set; }

    public override string ForeignTypeName => "SpecHierarchy";

    /// <summary>
    /// A flattened list of this node and all of its descendants.
    /// </summary>
    public IEnumerable<ITTMetaDocumentNode> GetAllChildren()
    {
        Stack<ITTMetaDocumentNode> nodesToProcess = new Stack<ITTMetaDocumentNode>();

        // Depth-first with a stack: children are visited in reverse order, and the result includes
        // this node itself.
        nodesToProcess.Push(this);

        while (nodesToProcess.Count > 0)
        {
            ITTMetaDocumentNode currentNode = nodesToProcess.Pop();

            yield return currentNode;

            // A node that failed pre-import validation has no Children and adds nothing.
            foreach (ITTMetaDocumentNode childNode in currentNode.Children ?? Enumerable.Empty<ITTMetaDocumentNode>())
            {
                nodesToProcess.Push(childNode);
            }
        }
    }

    /// <summary>
    /// Runs the import validation on the specHierarchy (source ReqIF object) and builds
    /// the node object, including the nodes of all of its children.
    /// </summary>
    public Node? GetNode()
    {
        // A call with neither a node nor a source hierarchy marks the object Failed; a node that
        // was already built or set is returned as it is.
        if (node == null && specHierarchy != null)
        {

            validationManager.SetupForImportValidation();
            if( validationManager.RunValidators(specHierarchy))
            {
                ITTMetaRequirement? metaRequirement = 
                    ImportData.MetaObjects.GetRequirement(specHierarchy.GetSpecObject().ID);

                // Children are built first because the node needs their records; failed children
                // are dropped by OfType.
                List<Node> childNodes = Children.Select(x => x.GetNode()).OfType<Node>().ToList();

                this.node = new Node()
                {
                    requirementID = (uint)metaRequirement.ALMID,
                    childNodes = new ChildNodeContainer()
                    {
                        childNodesData = childNodes
                    }
                };
            }
            else
            {
                this.node = null;
                Status = ObjectStatus.Failed;
            }
        }
        else if (node == null)
        {
            Status = ObjectStatus.Failed;
        }
        return node;
    }

    public CTTReqIFObject? GetReqIFObject()
    {
        return specHierarchy;
    }

    /// <summary>
    /// Switches to an PELROBEX-sourced node; the source hierarchy is dropped.
    /// </summary>
    public void SetNode(Node inNode)
    {
        this.specHierarchy = null;
        this.node = inNode;
    }

    /// <summary>
    /// Setter for the base specHierarchy object where you are importing the data from.
    /// </summary>
    public void SetReqIFObject(CTTReqIFObject value)
    {
        if (value is CTTReqIFSpecHierarchy validSpecHierarchy)
        {
            // Both are cleared first, so a hierarchy that fails pre-import validation leaves the
            // object empty and Children unset.
            this.node = null;
            this.specHierarchy = null;
            
            validationManager.SetupForPreImportValidation();

            if( validationManager.RunValidators(validSpecHierarchy) )
            {
                this.specHierarchy = validSpecHierarchy;
                                
                this.BuildChildMetaDocumentNodes();
            }
        }
        else
        {
            throw new ArgumentException( $"Expected parameter to be a CTTReqIFSpecHierarch not {value.GetType()}", nameof(value) );
        }
    }



    /// <summary>
    /// This should be called after the ReqIF specHierarchy is set.
    /// This will create a ReqIFMetaDocumentNode for each element in the specHierarchy's
    /// ChildrenSpecHierarchy list and add it to our Children list.
    /// </summary>
    private void BuildChildMetaDocumentNodes()
    {
        // Starts at 1 for this node; children add their own totals.
        TotalNodeCount = 1;

        if (specHierarchy != null)
        {
            Children = new List<ITTMetaDocumentNode>(specHierarchy.Children.Count);

            // Use the ReqIFChildHierarchy objects in specHierarchy.Children,
            // to create documentNodes and add them to Children
            foreach (CTTReqIFSpecHierarchy? childHierarchy in specHierarchy.Children)
            {
                // Each child validates itself and builds its subtree in its own constructor, so
                // deep hierarchies recurse here.
                CTTReqIFMetaDocumentNode childDocumentNode = new CTTReqIFMetaDocumentNode(this.ParentMetaDocument, childHierarchy, ImportData);
                TotalNodeCount += childDocumentNode.TotalNodeCount;

                Children.Add(childDocumentNode);
            }
        }
        else
        {
            Children = null;
        }
    }
}
