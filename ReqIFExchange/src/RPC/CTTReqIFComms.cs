/*
 * Wraps a BelveNor RPC connection, opened as a ReqIF service client, with calls that fetch server
 * metadata and create menu items, requirements, documents, document nodes, links and attachments.
 * Server results are turned into business objects through the ToBusinessObject(s) extensions. For
 * created items, the RPC response is written back onto the caller's meta objects as a Finished or
 * Failed status, plus the server ID where one is returned. Most Async methods run their
 * synchronous twin on the thread pool, while link creation and attachment upload hand work to a
 * parallel batch runner given this instance. The auth token and e-signature ID live on the shared
 * RPCComms object, so setting them here affects every later request made through it.
 */
using PELROBEXDotNetCore.Extensions;
using PELROBEXDotNetCore.Fields.Menus;
using BelveNor.Adapters;
using BelveNor.JsonTypes;
using BelveNor.JsonTypes.RPC;
using BelveNor.JsonTypes.RPC.Attachments;
using BelveNor.JsonTypes.RPC.Configs;
using BelveNor.JsonTypes.RPC.Fields;
using BelveNor.JsonTypes.RPC.Links;
using BelveNor.JsonTypes.RPC.RM;
using BelveNor.Requests;
using BelveNor.Responses;
using BelveNor.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ReqIFExchange.Fields;
using ReqIFExchange.MetaObjects;

namespace ReqIFExchange.RPC;

public class CTTReqIFComms
{
    /// <summary>
    /// Reads and writes go through to RPCComms, so they need RPCComms to be assigned; both
    /// constructors assign it.
    /// </summary>
    public String AuthToken
    {
        get => RPCComms.AuthToken;
        set => RPCComms.AuthToken = value;
    }
    public String ESigID
    {
        get => RPCComms.ESigID;
        set => RPCComms.ESigID = value;
    }
    /// <summary>
    /// This property is public and settable, so the connection can be swapped; AuthToken and ESigID
    /// then follow whichever object is current.
    /// </summary>
    public BelveNor.CTTRPCComms RPCComms { get; set; }
    public CTTReqIFComms(String hostname, UInt16 port)
    {
        RPCComms = new BelveNor.CTTRPCComms(hostname, port, PELROBEXNetworkDotNet.Constants.CTTRequestClientType.ClientReqIFService);
    }
    public CTTReqIFComms(PELROBEXNetworkDotNet.CTTServerConnectionInfo connectionInfo)
    {
        RPCComms = new BelveNor.CTTRPCComms(connectionInfo, PELROBEXNetworkDotNet.Constants.CTTRequestClientType.ClientReqIFService);
    }

    /// <summary>
    /// Returns this so token setting can be chained onto construction, e.g. new CTTReqIFComms(host,
    /// port).SetAuthToken(token).
    /// </summary>
    public CTTReqIFComms SetAuthToken(String authToken)
    {
        AuthToken = authToken;

        return this;
    }

    public HALMServerVersion GetProductVersion()
    {
        return RPCComms.GetProductVersion();
    }

    public PELROBEXDotNetCore.Fields.ITTFieldLabelLookup GetFieldLabels()
    {
        return new PELROBEXDotNetCore.Fields.CTTFieldLabelLookup(RPCComms.GetFieldLabels().ToBusinessObjects());
    }

    public async Task<PELROBEXDotNetCore.Fields.ITTFieldLabelLookup> GetFieldLabelsAsync()
    {
        // Runs the blocking call on a thread-pool thread; the network request itself stays
        // synchronous.
        return await Task.Run(() =>
        {
            return GetFieldLabels();
        });
    }

    public PELROBEXDotNetCore.Fields.ITTFieldDefinitionLookup GetFieldDefinitions(ISet<SupportedFieldDefinitionTypes> forTypes = null)
    {
        // A null set falls back to NumericString and MainText; an empty set is passed on
        // unchanged.
        var requestedTypes = forTypes ?? new HashSet<SupportedFieldDefinitionTypes>
        {
            SupportedFieldDefinitionTypes.NumericString, SupportedFieldDefinitionTypes.MainText
        };

        var fieldDefinitions = RPCComms.GetFieldDefinitions(requestedTypes)
            .ToBusinessObjects();

        // Add our 'special' field definitions
        fieldDefinitions.AddRange(CTTReqIFSpecialFieldDefinitionFactory.CreateSpecialFieldDefinitions());

        // The lookup holds the server definitions first, followed by the special definitions
        // appended above.
        return new PELROBEXDotNetCore.Fields.CTTFieldDefinitionLookup(fieldDefinitions);
    }

    public async Task<PELROBEXDotNetCore.Fields.ITTFieldDefinitionLookup> GetFieldDefinitionsAsync(ISet<SupportedFieldDefinitionTypes> forTypes = null)
    {
        return await Task.Run(() =>
        {
            return GetFieldDefinitions(forTypes);
        });
    }

    public async Task<PELROBEXDotNetCore.Fields.ITTFieldDefinitionLookup> GetFieldDefinitionsAsync(params SupportedFieldDefinitionTypes[] forTypes)
    {
        return await Task.Run(() =>
        {
            // Copies the params array into a HashSet, which drops duplicates, and casts it to ISet
            // so the call binds to the set overload instead of this one. Task.Run unwraps the
            // returned task. Calling with no arguments gives an empty set rather than null, so the
            // default types are not used.
            return GetFieldDefinitionsAsync((ISet<SupportedFieldDefinitionTypes>)new HashSet<SupportedFieldDefinitionTypes>(forTypes));
        });
    }

    public PELROBEXDotNetCore.RM.ITTRequirementTypeLookup GetRequirementTypes()
    {
        return new PELROBEXDotNetCore.RM.CTTRequirementTypeLookup(RPCComms.GetRequirementTypes().ToBusinessObjects());
    }

    public async Task<PELROBEXDotNetCore.RM.ITTRequirementTypeLookup> GetRequirementTypesAsync()
    {
        return await Task.Run(() =>
        {
            return GetRequirementTypes();
        });
    }



    public PELROBEXDotNetCore.Links.ITTLinkDefinitionLookup GetLinkDefinitions()
    {
        return new PELROBEXDotNetCore.Links.CTTLinkDefinitionLookup(RPCComms.GetLinkDefinitions().ToBusinessObjects());
    }

    public async Task<PELROBEXDotNetCore.Links.ITTLinkDefinitionLookup> GetLinkDefinitionsAsync()
    {
        return await Task.Run(() =>
        {
            return GetLinkDefinitions();
        });
    }

    public IList<PELROBEXDotNetCore.Fields.Menus.CTTMenu> GetMenus()
    {
        return RPCComms.GetMenus().ToBusinessObjects();
    }

    public async Task<IList<PELROBEXDotNetCore.Fields.Menus.CTTMenu>> GetMenusAsync()
    {
        return await Task.Run(() =>
        {
            return GetMenus();
        });
    }

    public PELROBEXDotNetCore.Fields.Menus.CTTMenu GetMenuWithItems(UInt32 inMenuID, Boolean bExpandItems = true, Boolean bExpandFields = false)
    {
        return RPCComms.GetMenuWithItems(inMenuID, bExpandItems, bExpandFields).ToBusinessObject();
    }

    public async Task<PELROBEXDotNetCore.Fields.Menus.CTTMenu> GetMenuWithItemsAsync(UInt32 inMenuID, Boolean bExpandItems = true, Boolean bExpandFields = false)
    {
        return await Task.Run(() =>
        {
            return GetMenuWithItems(inMenuID, bExpandItems, bExpandFields);
        });
    }

    public PELROBEXDotNetCore.Fields.Menus.ITTMenuLookup GetAllMenusWithItems()
    {
        // One request lists the menus; then one GetMenuWithItemsAsync request is started per menu,
        // so they run concurrently.
        var menus = GetMenus();

        var awaitAllNetworkRequests = new Task<PELROBEXDotNetCore.Fields.Menus.CTTMenu>[menus.Count];
        for (var i = 0; i < menus.Count; i++)
        {
            awaitAllNetworkRequests[i] = GetMenuWithItemsAsync((UInt32)menus[i].Id);
        }

        // Blocks the calling thread until every request ends; if any request throws, WaitAll
        // throws an AggregateException and no lookup is built.
        Task.WaitAll(awaitAllNetworkRequests);

        var allMenus = new List<PELROBEXDotNetCore.Fields.Menus.CTTMenu>(awaitAllNetworkRequests.Length);
        // Results are read in task order, which is menu order, so the lookup keeps the order of
        // the server's menu list.
        foreach (var task in awaitAllNetworkRequests)
        {
            allMenus.Add(task.Result);
        }

        return new PELROBEXDotNetCore.Fields.Menus.CTTMenuLookup(allMenus);
    }

    public async Task<PELROBEXDotNetCore.Fields.Menus.ITTMenuLookup> GetAllMenusWithItemsAsync()
    {
        return await Task.Run(() =>
        {
            return GetAllMenusWithItems();
        });
    }

    public IList<PELROBEXDotNetCore.Fields.Menus.CTTMenuItem> CreateMenuItems(PELROBEXDotNetCore.Constants.RecordID inMenuID, ICollection<PELROBEXDotNetCore.Fields.Menus.CTTMenuItem> menuItems)
    {
        // Select is lazy, so each MenuItem wrapper is built when the RPC call enumerates the
        // sequence.
        var rpcMenuItems = menuItems.Select(x => new MenuItem(x));

        return RPCComms.CreateMenuItems(inMenuID, rpcMenuItems).Select(x => x.ToBusinessObject()).ToList();
    }

    public async Task<IList<PELROBEXDotNetCore.Fields.Menus.CTTMenuItem>> CreateMenuItemsAsync(PELROBEXDotNetCore.Constants.RecordID inMenuID, ICollection<PELROBEXDotNetCore.Fields.Menus.CTTMenuItem> menuItems)
    {
        return await Task.Run(() =>
        {
            return CreateMenuItems(inMenuID, menuItems);
        });
    }

    public CTTRPCAggregateCoreItemResults CreateRequirements(ICollection<ITTMetaRequirement> requirements,
        CancellationToken cancellationToken = default, ITTItemProgressEmitter progressEmitter = null)
    {
        // Requirements are converted in enumeration order. Result ItemIndex values point into
        // rpcRequirements, and the cast list passed to UpdateMetaCoreItemsBasedOnResponse is built
        // by enumerating the same collection, so the same index picks the matching meta object.
        var rpcRequirements = new List<Requirement>(requirements.Count);
        foreach (var requirement in requirements)
        {
            rpcRequirements.Add(requirement.GetRequirement());
        }

        var results = RPCComms.CreateRequirements(rpcRequirements, cancellationToken, progressEmitter);

        // Statuses and IDs are written onto the caller's meta objects in place, and the raw
        // results are also returned.
        UpdateMetaCoreItemsBasedOnResponse(requirements.Cast<ITTMetaCoreItem>().ToList(), results);

        return results;
    }

    public CTTRPCAggregateCoreItemResults CreateDocuments(ICollection<ITTMetaDocument> documents,
        CancellationToken cancellationToken = default, ITTItemProgressEmitter progressEmitter = null)
    {
        var rpcDocuments = new List<Document>(documents.Count);
        foreach (var document in documents)
        {
            rpcDocuments.Add(document.GetDocument());
        }

        // Uses the same index mapping as CreateRequirements: result ItemIndex values point into
        // rpcDocuments, whose order matches the cast list below.
        var results = RPCComms.CreateDocuments(rpcDocuments, cancellationToken, progressEmitter);

        UpdateMetaCoreItemsBasedOnResponse(documents.Cast<ITTMetaCoreItem>().ToList(), results);

        return results;
    }

    public IList<ITTMetaDocumentNode> CreateDocumentNodes(PELROBEXDotNetCore.Constants.RecordID documentID, IList<ITTMetaDocumentNode> metaNodes, out UInt32 totalNodes)
    {
        // Counts every meta node matched with a server node across all levels of the recursion,
        // children included.
        totalNodes = 0;

        // OfType drops meta nodes whose GetNode returns null, so those nodes are not sent.
        var rpcInputNodes = metaNodes.Select(x => x.GetNode()).OfType<Node>().ToList();

        IList<Node> rpcOutputNodes = new List<Node>();

        // With no meta nodes the server is not called, and the empty output list makes the update
        // below do nothing.
        if (metaNodes.Any())
        {
            rpcOutputNodes = RPCComms.CreateDocumentNodes(documentID, rpcInputNodes);
        }

        UpdateMetaNodesBasedOnResponse(metaNodes, rpcOutputNodes, ref totalNodes);

        // The same list is returned, with IDs and statuses updated in place.
        return metaNodes;
    }

    public async Task<CTTRPCAggregateLinkResults> CreateLinksAsync(ICollection<ITTMetaLink> metaLinks,
        CancellationToken cancellationToken = default, CTTRPCAsyncItemProgressEmitter progressEmitter = null)
    {
        // Links are grouped by source item. The two dictionaries hold parallel lists, so index i
        // of a key's Link list and of its meta list refer to the same link.
        // UpdateLinksBasedOnResponse needs this to map result indices back.
        var rpcLinkLookup = new Dictionary<PELROBEXDotNetCore.CTTItemIdentifier, List<Link>>();
        var metaLinkLookup = new Dictionary<PELROBEXDotNetCore.CTTItemIdentifier, List<ITTMetaLink>>();

        foreach (var metaLink in metaLinks)
        {
            var rpcLink = metaLink.GetLink();
            // Meta links with no RPC link are left out of both lookups, so they are not sent and
            // their status is not changed.
            if (rpcLink is not null)
            {
                var sourceIdentifier = metaLink.GetSourceIdentifier();
                var rpcLinkList = rpcLinkLookup.GetOrCreateValue(sourceIdentifier);
                var metaLinkList = metaLinkLookup.GetOrCreateValue(sourceIdentifier);

                rpcLinkList.Add(rpcLink);
                metaLinkList.Add(metaLink);
            }
        }

        var processor = new CTTReqIFCreateLinks(this, progressEmitter);
        var runner = new CTTRPCParallelRequestRunner<KeyValuePair<PELROBEXDotNetCore.CTTItemIdentifier, List<Link>>, CTTRPCBulkLinkResult>(processor);

        // Each dictionary entry, one source item with its links, is one unit of work for the
        // runner, which batches the entries and runs them in parallel.
        var allResults = await runner.RunBatchedRequest(rpcLinkLookup.ToList(), cancellationToken);

        return UpdateLinksBasedOnResponse(allResults, metaLinkLookup, rpcLinkLookup);
    }

    public async Task<IList<String>> UploadCoreItemAttachmentsAsync(PELROBEXDotNetCore.CTTItemIdentifier itemIdentifier, IList<ITTMetaAttachment> attachments,
        CTTRPCAsyncItemProgressEmitter progressEmitter = null)
    {
        List<String> errors = new List<String>();

        // Attachments are uploaded one after another. Only CTTRPCRequestException is caught, so
        // any other exception ends the loop and leaves later attachments untouched.
        foreach (var metaAttachment in attachments)
        {
            try
            {
                // Upload each attachment
                var attachment = await RPCComms.UploadAttachmentAsync(itemIdentifier, metaAttachment.LocalFilePath, metaAttachment.UploadFilename);

                metaAttachment.Status = ObjectStatus.Finished;
                metaAttachment.ALMID = attachment.id;
            }
            catch (BelveNor.CTTRPCRequestException ex)
            {
                metaAttachment.Status = ObjectStatus.Failed;

                errors.Add("Did not upload attachment " + System.IO.Path.GetFileName(metaAttachment.LocalFilePath) + ". " + ex.Message);
            }
            // Progress advances by one per attachment, whether it uploaded or failed with a caught
            // error.
            progressEmitter?.EmitStatus(1);
        }

        // An empty list means every attachment uploaded.
        return errors;
    }

    public async Task<IList<(ITTMetaCoreItem, IList<String>)>> UploadAllCoreItemAttachmentsAsync(
        IEnumerable<ITTMetaCoreItem> coreItems,
        CancellationToken cancellationToken = default, CTTRPCAsyncItemProgressEmitter progressEmitter = null)
    {
        // Each core item is one unit of work; each result pairs the item with the error list from
        // its own uploads.
        var processor = new CTTReqIFUploadAttachments(this, progressEmitter);
        var runner = new CTTRPCParallelRequestRunner<ITTMetaCoreItem, (ITTMetaCoreItem, IList<String>)>(processor);

        return await runner.RunBatchedRequest(coreItems, cancellationToken);
    }

    private void UpdateMetaCoreItemsBasedOnResponse(IList<ITTMetaCoreItem> coreItems, CTTRPCAggregateCoreItemResults creationResult)
    {
        // Failures are applied before successes. ItemIndex is a position in coreItems: an index
        // past the end throws from the list indexer, while the ?? throw fires only for a null
        // entry.
        foreach (var failure in creationResult.CreationFailures)
        {
            var metaObj = coreItems[failure.ItemIndex] ?? throw new CTTReqIFException($"Failed to find meta core item by index [{failure.ItemIndex}]] while setting a failed status. RPC Error: {JsonConvert.SerializeObject(failure.Error)}");
            metaObj.Status = ObjectStatus.Failed;
            // Failed items still take the ID from the item carried in the failure.
            metaObj.ALMID = failure.Item.id;
        }

        foreach (var success in creationResult.CreationSuccesses)
        {
            var metaObj = coreItems[success.ItemIndex] ?? throw new CTTReqIFException($"Failed to find meta core item by index [{success.ItemIndex}]] while setting finished status. RPC Item ID: {success.RPCStub.id}");
            metaObj.Status = ObjectStatus.Finished;
            metaObj.ALMID = success.Item.id;
        }
    }

    /// <summary>
    /// Walks the meta nodes and the server's output nodes in step, pairing them by requirementID,
    /// copying the server node ID, marking Finished and recursing into children. Example: meta
    /// [A(Failed), B, C] with output [B', C'] skips A, pairs B with B' and C with C', and adds 2 to
    /// totalNodes.
    /// </summary>
    private void UpdateMetaNodesBasedOnResponse(IList<ITTMetaDocumentNode> metaNodes,
        IList<Node> rpcOutputNodes, ref UInt32 totalNodes)
    {
        // Only run when we have both metaNodes and RPC output nodes.
        if (metaNodes is not null && rpcOutputNodes is not null)
        {
            ITTMetaDocumentNode currentMetaNode = null;
            Node succeededNode = null;

            // We iterate over the RPC results, until we run out.

            int metaLookupIndex = 0;
            int rpcIndex = 0;
            // The loop stops when either list runs out; meta nodes left over after the output is
            // used up keep their status and raise no error.
            while (metaLookupIndex < metaNodes.Count && rpcIndex < rpcOutputNodes.Count)
            {
                // skip nodes that did not get uploaded
                while (metaLookupIndex < metaNodes.Count && metaNodes[metaLookupIndex].Status == ObjectStatus.Failed)
                {
                    metaLookupIndex++;
                    continue;
                }

                // Only process a node if we did not run out of meta nodes.
                if (metaLookupIndex < metaNodes.Count)
                {
                    // A meta node that is not Failed always takes the next output node, so any
                    // requirementID mismatch aborts the whole walk.
                    currentMetaNode = metaNodes[metaLookupIndex];
                    succeededNode = rpcOutputNodes[rpcIndex];

                    // If the IDs are all the same, then this task is complete, and we can do a mark and continue.
                    if (currentMetaNode.GetNode()?.requirementID == succeededNode.requirementID)
                    {
                        // Mark completion
                        currentMetaNode.GetNode().id = succeededNode.id;
                        currentMetaNode.Status = ObjectStatus.Finished;
                        totalNodes++;

                        // Update children as well, from the child nodes returned in the data of the parent node.
                        UpdateMetaNodesBasedOnResponse(currentMetaNode.Children, succeededNode.childNodes?.childNodesData, ref totalNodes);
                    }
                    else
                    {
                        throw new CTTReqIFException($"RequirementID mismatch while processing input vs output RPC document nodes. Expected {currentMetaNode.GetNode()?.requirementID} == {succeededNode.requirementID}. Output Outline #: {succeededNode.outlineNumber}");
                    }

                    // Both indices advance together, and only past a matched pair, so a returned
                    // node left without a meta node is not counted as processed.
                    rpcIndex++;
                    metaLookupIndex++;
                }
            }

            // Output nodes left over, for instance when all remaining meta nodes are Failed, mean
            // the response could not be fully mapped.
            if (rpcIndex < rpcOutputNodes.Count)
            {
                throw new CTTReqIFException($"Failed to completely process 'Create Document Nodes' RPC response. Only processed {rpcIndex} nodes out of {rpcOutputNodes.Count}.  Processed {metaLookupIndex} meta nodes out of {metaNodes.Count}.");
            }
        }
        else if (metaNodes is null ^ rpcOutputNodes is null) // These two should either be both set, or both null.
        {
            // Both lists null is a no-op, as for a node with no children on either side; only a
            // one-sided null reaches this message.
            var metaNullDesc = metaNodes is null ? "is" : "is not";
            var outputNullDesc = rpcOutputNodes is null ? "is" : "is not";

            throw new CTTReqIFException($"MetaNodes {metaNullDesc} null, RPC Nodes {outputNullDesc} null. Either both should be null, or both should be valid.");
        }
    }

    private CTTRPCAggregateLinkResults UpdateLinksBasedOnResponse(IList<CTTRPCBulkLinkResult> bulkLinkResults, Dictionary<PELROBEXDotNetCore.CTTItemIdentifier, List<ITTMetaLink>> metaLinkLookup, Dictionary<PELROBEXDotNetCore.CTTItemIdentifier, List<Link>> rpcLinkLookup)
    {
        var allLinks = new CTTRPCAggregateLinkResults();
        foreach (var currentResults in bulkLinkResults)
        {
            // Each result's ItemIdentifier must be a key built in CreateLinksAsync; an unknown key
            // throws KeyNotFoundException from the dictionary indexer.
            var metaLinks = metaLinkLookup[currentResults.ItemIdentifier];
            var rpcLinks = rpcLinkLookup[currentResults.ItemIdentifier];

            // Built from this source's Link list and its bulk result, so the ItemIndex values
            // below are positions in this source's lists, not in the full input.
            var currentLinkResults = new CTTRPCAggregateLinkResults(rpcLinks, currentResults);
            // The per-source results are also merged into the combined result that is returned.
            allLinks.MergeInResult(currentLinkResults);

            foreach (var failure in currentLinkResults.CreationFailures)
            {
                var metaObj = metaLinks[failure.ItemIndex] ?? throw new CTTReqIFException($"Failed to find meta link by index [{failure.ItemIndex}] while setting a failed status. RPC Error: {JsonConvert.SerializeObject(failure.Error)}");
                metaObj.Status = ObjectStatus.Failed;
                // Replaces the reported error with a message naming the foreign item, its type and
                // identifier, so the caller can see which link failed.
                failure.RPCErrorToReport = $"Failed to create a link from {metaObj.ForeignName} {metaObj.ForeignTypeName} with identifier [{metaObj.ForeignID}]. Creating the link failed with the following error: {failure.Error.message}";
            }

            foreach (var success in currentLinkResults.CreationSuccesses)
            {
                var metaObj = metaLinks[success.ItemIndex] ?? throw new CTTReqIFException($"Failed to find meta core item by index [{success.ItemIndex}]] while setting finished status. RPC Item ID: {success.RPCStub.id}");
                metaObj.Status = ObjectStatus.Finished;
            }
        }

        return allLinks;
    }
}
