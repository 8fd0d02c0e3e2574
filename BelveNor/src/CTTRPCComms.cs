using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Constants;
using PELROBEXNetworkDotNet;
using PELROBEXNetworkDotNet.Constants;
using BelveNor.JsonTypes;
using BelveNor.JsonTypes.RPC;
using BelveNor.JsonTypes.RPC.Attachments;
using BelveNor.JsonTypes.RPC.Base;
using BelveNor.JsonTypes.RPC.Configs;
using BelveNor.JsonTypes.RPC.Fields;
using BelveNor.JsonTypes.RPC.Links;
using BelveNor.JsonTypes.RPC.RM;
using BelveNor.Requests;
using BelveNor.Responses;
using BelveNor.Utility;

namespace BelveNor
{
	/// <summary>
	/// The typed calls of the server. Every payload names the table it works on in itemType (a
	/// TableID code); the write calls also carry eSigID. The constructor does no network I/O, and one
	/// instance may be used by concurrent tasks.
	/// </summary>
	public class CTTRPCComms : CTTRPCClient
	{
		/// <summary>
		/// CreateItems sends at most this many items per request.
		/// </summary>
		public const int CreateItemsChunkSize = 100;

		public CTTRPCComms(string hostname, ushort port, CTTRequestClientType clientType)
			: this(new CTTServerConnectionInfo(hostname, port), clientType)
		{
		}

		public CTTRPCComms(CTTServerConnectionInfo connectionInfo, CTTRequestClientType clientType, string tempPath = null)
			: base(connectionInfo, clientType, tempPath)
		{
		}

		public HALMServerVersion GetProductVersion()
		{
			return Send<HALMServerVersion>(CTTRPCMethod.GetProductVersion, new { }, "Get product version");
		}

		public FieldLabels GetFieldLabels()
		{
			return Send<FieldLabels>(CTTRPCMethod.GetItemList, new { itemType = TableID.FieldDisplayNames }, "Get field labels");
		}

		public IList<FieldDefinition> GetFieldDefinitions(ISet<SupportedFieldDefinitionTypes> forTypes)
		{
			return Send<List<FieldDefinition>>(CTTRPCMethod.GetItemList, new { itemType = TableID.FieldDefinitions, supportedFieldDefinitionTypes = forTypes }, "Get field definitions");
		}

		public IList<RequirementType> GetRequirementTypes()
		{
			return Send<List<RequirementType>>(CTTRPCMethod.GetItemList, new { itemType = TableID.Subtypes }, "Get requirement types");
		}

		public IList<LinkDefinition> GetLinkDefinitions()
		{
			return Send<List<LinkDefinition>>(CTTRPCMethod.GetItemList, new { itemType = TableID.LinkDefinition }, "Get link definitions");
		}

		public IList<Menu> GetMenus()
		{
			return Send<List<Menu>>(CTTRPCMethod.GetItemList, new { itemType = TableID.popupMenus }, "Get menus");
		}

		public Menu GetMenuWithItems(uint menuID, bool expandItems, bool expandFields)
		{
			return Send<Menu>(CTTRPCMethod.GetItemList, new { itemType = TableID.popupMenus, id = menuID, expandItems, expandFields }, "Get menu");
		}

		public IEnumerable<MenuItem> CreateMenuItems(RecordID menuID, IEnumerable<MenuItem> items)
		{
			return Send<List<MenuItem>>(CTTRPCMethod.CreateSubItems,
				new { itemType = TableID.popupMenus, itemID = (uint)menuID, subItemType = TableID.popupMenuItems, items, eSigID = ESigID }, "Create menu items");
		}

		public CTTRPCAggregateCoreItemResults CreateRequirements(IList<Requirement> items, CancellationToken cancellationToken, ITTItemProgressEmitter progressEmitter)
		{
			return CreateCoreItems(TableID.Requirements, items, cancellationToken, progressEmitter, "Create requirements");
		}

		public CTTRPCAggregateCoreItemResults CreateDocuments(IList<Document> items, CancellationToken cancellationToken, ITTItemProgressEmitter progressEmitter)
		{
			return CreateCoreItems(TableID.RequirementDocuments, items, cancellationToken, progressEmitter, "Create documents");
		}

		/// <summary>
		/// The reply holds the created nodes in input order, each with its created children.
		/// </summary>
		public IList<Node> CreateDocumentNodes(RecordID documentID, IList<Node> nodes)
		{
			return Send<List<Node>>(CTTRPCMethod.CreateSubItems,
				new { itemType = TableID.RequirementDocuments, itemID = (uint)documentID, subItemType = TableID.nodes, nodes, eSigID = ESigID }, "Create document entries");
		}

		public Task<CTTRPCBulkLinkResult> CreateLinksAsync(CTTItemIdentifier sourceItem, IList<Link> links)
		{
			return Task.Run(() =>
			{
				var result = Send<CTTRPCBulkLinkResult>(CTTRPCMethod.CreateSubItems,
					new { itemType = sourceItem.EntityType, itemID = (uint)sourceItem.RecordID, subItemType = TableID.Links, linksData = links, eSigID = ESigID }, "Create links");
				result.ItemIdentifier = sourceItem;
				return result;
			});
		}

		/// <summary>
		/// The file travels with the request: its path and the name it is stored under.
		/// </summary>
		public Task<Attachment> UploadAttachmentAsync(CTTItemIdentifier item, string localFilePath, string uploadFilename)
		{
			return Task.Run(() => Send<Attachment>(CTTRPCMethod.CreateSubItems,
				new { itemType = item.EntityType, itemID = (uint)item.RecordID, subItemType = TableID.Attachments, eSigID = ESigID }, "Upload attachment",
				localFilePath, uploadFilename));
		}

		/// <summary>
		/// Sends the items in chunks, in order; the reply to a chunk has one entry per item. Progress
		/// advances by the size of each chunk.
		/// </summary>
		CTTRPCAggregateCoreItemResults CreateCoreItems<T>(TableID itemType, IList<T> items, CancellationToken cancellationToken,
			ITTItemProgressEmitter progressEmitter, string description) where T : CoreItem, new()
		{
			var results = new CTTRPCAggregateCoreItemResults();
			for (int start = 0; start < items.Count; start += CreateItemsChunkSize)
			{
				cancellationToken.ThrowIfCancellationRequested();
				var chunk = items.Skip(start).Take(CreateItemsChunkSize).ToList();
				var stubs = Send<List<CreatedItemStub>>(CTTRPCMethod.CreateItems, new { itemType, items = chunk, eSigID = ESigID }, description);
				results.AddResults(start, chunk, stubs);
				progressEmitter?.EmitStatus((uint)chunk.Count);
			}
			return results;
		}

		T Send<T>(CTTRPCMethod method, object payload, string description, string filepath = null, string filename = null)
		{
			return SendAndHandleRequest<T>(new CTTRPCRequestBuilder(method, payload, description)
			{
				AuthToken = AuthToken,
				Filepath = filepath,
				Filename = filename
			});
		}
	}
}
