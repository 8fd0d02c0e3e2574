using BelveNor;
using BelveNor.JsonTypes.RPC.Base;
using BelveNor.JsonTypes.RPC.Fields;
using BelveNor.JsonTypes.RPC.Links;
using BelveNor.JsonTypes.RPC.RM;
using BelveNor.Requests;
using BelveNor.Responses;
using BelveNor.Utility;
using PELROBEXDotNetCore;
using PELROBEXNetworkDotNet;
using PELROBEXNetworkDotNet.Constants;
using Xunit;

namespace ReqIFExchange.Tests.BelveNor;

/// <summary>
/// CTTRPCComms against the stand-in server: results mapped back to the items sent, and failures.
/// </summary>
public class CTTRPCCommsTests : IClassFixture<StandInServer>
{
    /// <summary>
    /// Shared by all tests of the class, so records created by one test stay on the server for the
    /// others.
    /// </summary>
    readonly StandInServer server;

    public CTTRPCCommsTests(StandInServer server)
    {
        this.server = server;
    }

    /// <summary>
    /// Builds a requirement with text field 1 and menu field 10 set to the given label. The
    /// creation test expects the server to refuse type 99 and the label "Urgent", and to accept
    /// type 1 with "High".
    /// </summary>
    static Requirement NewRequirement(uint typeID, string priority = "High") => new Requirement
    {
        requirementType = new RequirementTypeStub { id = typeID },
        fields = new List<Field>
        {
            new StringField { id = 1, @string = "text" },
            new MenuItemField { id = 10, menuItem = new MenuItemValue { label = priority } }
        }
    };

    /// <summary>
    /// Builds a parent/child link with one child under the given link definition. The link test
    /// expects definition 77 to be refused and definitions 1 and 2 to be accepted.
    /// </summary>
    static Link NewLink(uint definitionID, uint parentID, uint childID) => new ParentChildLink
    {
        type = LinkType.ParentChild,
        linkDefinition = new LinkDefinitionStub { id = definitionID },
        parentChildren = new ParentChildLinkedItems
        {
            parent = new LinkedItem { itemID = parentID },
            children = new List<LinkedItem> { new LinkedItem { itemID = childID } }
        }
    };

    [Fact]
    public void Creation_maps_failures_and_successes_back_to_item_indexes()
    {
        // More items than one request carries, so the answers to the second request must be offset.
        var items = Enumerable.Range(0, 130).Select(_ => NewRequirement(1)).ToList();
        items[1] = NewRequirement(99);
        items[120] = NewRequirement(1, "Urgent");
        var progress = new CTTRPCAsyncItemProgressEmitter();

        CTTRPCAggregateCoreItemResults results = server.Comms().CreateRequirements(items, CancellationToken.None, progress);

        // Failures are expected in ascending item order, so index 120 from the second request
        // comes back offset to its place in the whole list and not as 120 minus the first
        // request's size.
        Assert.Equal(new[] { 1, 120 }, results.CreationFailures.Select(x => x.ItemIndex));
        Assert.Contains("requirement type 99", results.CreationFailures[0].RPCErrorToReport);
        Assert.Contains("'Urgent'", results.CreationFailures[1].Error.message);
        Assert.Same(items[120], results.CreationFailures[1].Item);
        Assert.Equal(Enumerable.Range(0, 130).Except(new[] { 1, 120 }), results.CreationSuccesses.Select(x => x.ItemIndex));
        Assert.All(results.CreationSuccesses, x => Assert.Same(items[x.ItemIndex], x.Item));
        // Each of the 128 accepted items must have a distinct, nonzero id written back into the
        // very object that was sent.
        Assert.Equal(128, results.CreationSuccesses.Select(x => x.Item.id).Where(x => x != 0).Distinct().Count());
        // The progress count covers all 130 items, the two refused ones included.
        Assert.Equal(130u, progress.ProcessedItemCount);
    }

    [Fact]
    public async Task Link_creation_maps_the_failed_link_to_its_position()
    {
        var requirements = Enumerable.Range(0, 3).Select(_ => NewRequirement(1)).ToList();
        // Creating the requirements first writes their server ids into these objects, which the
        // links below then point at; the result object is not needed.
        server.Comms().CreateRequirements(requirements, CancellationToken.None, null);
        var links = new List<Link>
        {
            NewLink(1, requirements[0].id, requirements[1].id),
            NewLink(77, requirements[0].id, requirements[2].id),
            NewLink(2, requirements[0].id, requirements[2].id)
        };
        var source = new CTTItemIdentifier(TableID.Requirements, requirements[0].id);

        CTTRPCBulkLinkResult bulk = await server.Comms().CreateLinksAsync(source, links);
        // The aggregate pairs each link with the bulk result by position, which is why a failure
        // at index 1 can be traced back to links[1].
        var results = new CTTRPCAggregateLinkResults(links, bulk);

        Assert.Equal(source, bulk.ItemIdentifier);
        Assert.Equal(new[] { 1 }, results.CreationFailures.Select(x => x.ItemIndex));
        Assert.Contains("link definition 77", results.CreationFailures[0].RPCErrorToReport);
        Assert.Equal(new[] { 0, 2 }, results.CreationSuccesses.Select(x => x.ItemIndex));
        // A refused link keeps a null id, while each accepted link gets its own id.
        Assert.Null(links[1].id);
        Assert.NotNull(links[0].id);
        Assert.NotEqual(links[0].id, links[2].id);
    }

    [Fact]
    public void Failed_reply_raises_request_exception_with_status_and_server_text()
    {
        // No menu with id 999 exists on the server, so the reply carries kTargetNotFound and the
        // server's message.
        var ex = Assert.Throws<CTTRPCRequestException>(() => server.Comms().GetMenuWithItems(999, true, false));

        Assert.Equal(CmdStatus.kTargetNotFound, ex.ResultStatus);
        Assert.Equal("Get menu request failed. No menu has the id 999.", ex.Message);
    }

    [Fact]
    public void Failed_envelope_in_a_delivered_reply_raises_request_exception()
    {
        // Transport status is OK here, so only the status and error inside the payload can make
        // the call fail. The assertions expect code 7 to surface as INVALIDSESSION and the message
        // to be prefixed with the request's description.
        var client = new CTTRPCClient(new FixedReplyClient("{\"status\":{\"code\":7},\"result\":{},\"error\":{\"message\":\"Session expired.\"}}"));

        var ex = Assert.Throws<CTTRPCRequestException>(() =>
            client.SendAndHandleRequest<object>(new CTTRPCRequestBuilder(CTTRPCMethod.GetItemList, new { }, "Get items")));

        Assert.Equal(CmdStatus.INVALIDSESSION, ex.ResultStatus);
        Assert.Equal("Get items request failed. Session expired.", ex.Message);
    }

    /// <summary>
    /// Delivers one reply with a successful transport status.
    /// </summary>
    class FixedReplyClient : ITTClient
    {
        /// <summary>
        /// Returned unchanged for every request, whatever its method or parameters.
        /// </summary>
        readonly string payloadJson;

        public FixedReplyClient(string payloadJson)
        {
            this.payloadJson = payloadJson;
        }

        public CTTServerConnectionInfo ServerInfo => null;

        public string TempDirectory { get; set; }

        public CTTRPCResponse SendRequest(CTTRPCRequest request) => new CTTRPCResponse { CmdStat = CmdStatus.OK, PayloadJson = payloadJson };
    }
}
