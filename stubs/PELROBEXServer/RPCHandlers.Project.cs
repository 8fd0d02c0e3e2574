// Stand-in server: the answers to the configuration and creation calls, read from the project data file project.json
// beside the program. Created items live in memory; the next record id and the menu items it added are kept across
// restarts in the state file state.json beside project.json. Every payload names its table in itemType (a TableID
// code); creations of sub-items also name the parent in itemID and the kind in subItemType.
using System.Text.Json.Nodes;
using PELROBEXDotNetCore;

namespace PELROBEXServer;

public static partial class RPCHandlers
{
    static readonly object stateLock = new object();
    static readonly JsonObject project = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "project.json"))).AsObject();
    static readonly Dictionary<uint, TableID> createdItems = new Dictionary<uint, TableID>();
    static readonly Dictionary<uint, int> topNodeCounts = new Dictionary<uint, int>();
    static readonly Dictionary<uint, (string name, byte[] content)> attachments = new Dictionary<uint, (string, byte[])>();
    static readonly string statePath = Path.Combine(AppContext.BaseDirectory, "state.json");
    static readonly JsonObject state = File.Exists(statePath) ? JsonNode.Parse(File.ReadAllText(statePath)).AsObject()
        : new JsonObject { ["nextID"] = 1000u, ["menuItems"] = new JsonArray() };
    static uint nextID = (uint)state["nextID"];

    static RPCHandlers()
    {
        foreach (JsonNode item in state["menuItems"].AsArray())
        {
            Menu((uint)item["menu"])?["items"].AsArray().Add(new JsonObject { ["id"] = (uint)item["id"], ["label"] = (string)item["label"] });
        }
    }

    /// <summary>
    /// Writes the state file when the last call created something; a new file replaces the old one whole.
    /// </summary>
    static void SaveState()
    {
        lock (stateLock)
        {
            if ((uint)state["nextID"] == nextID)
            {
                return;
            }
            state["nextID"] = nextID;
            string written = $"{statePath}.{Environment.ProcessId}";
            File.WriteAllText(written, state.ToJsonString());
            File.Move(written, statePath, true);
        }
    }

    /// <summary>
    /// What the last call on this thread created or refused, for its console line.
    /// </summary>
    [ThreadStatic] static string callNote;

    public static string TakeCallNote()
    {
        string note = callNote;
        callNote = null;
        return note;
    }

    static (int, string, string) HandleProjectCall(Request request)
    {
        JsonObject payload = JsonNode.Parse(string.IsNullOrEmpty(request.PayloadJson) ? "{}" : request.PayloadJson).AsObject();
        var itemType = (TableID)(payload["itemType"]?.GetValue<int>() ?? 0);
        var subItemType = (TableID)(payload["subItemType"]?.GetValue<int>() ?? 0);
        uint itemID = payload["itemID"]?.GetValue<uint>() ?? 0;
        callNote = request.Method == "GetItems" ? $"{itemType}" : null;
        lock (stateLock)
        {
            switch (request.Method, itemType, subItemType)
            {
                case ("GetItems", TableID.FieldDisplayNames, _):
                    return Reply(new { labels = project["labels"] });
                case ("GetItems", TableID.FieldDefinitions, _):
                    var wanted = payload["supportedFieldDefinitionTypes"]?.AsArray().Select(x => (string)x).ToHashSet() ?? new HashSet<string>();
                    return Reply(project["fieldDefinitions"].AsArray().Where(x => x["supportedType"] == null || wanted.Contains((string)x["supportedType"])));
                case ("GetItems", TableID.Subtypes, _):
                    return Reply(project["requirementTypes"]);
                case ("GetItems", TableID.LinkDefinition, _):
                    return Reply(project["linkDefinitions"]);
                case ("GetItems", TableID.popupMenus, _) when payload["id"] == null:
                    return Reply(Menus().Select(x => new { id = (uint)x["id"], name = (string)x["name"] }));
                case ("GetItems", TableID.popupMenus, _):
                    return Menu(payload["id"].GetValue<uint>()) is JsonNode menu ? Reply(menu) : NotFound($"No menu has the id {payload["id"]}.");
                case ("CreateSubItems", TableID.popupMenus, TableID.popupMenuItems):
                    return CreateMenuItems(itemID, payload["items"].AsArray());
                case ("CreateItems", TableID.Requirements or TableID.RequirementDocuments, _):
                    return CreateItems(itemType, payload["items"].AsArray());
                case ("CreateSubItems", TableID.RequirementDocuments, TableID.nodes):
                    return CreateNodes(itemID, payload["nodes"].AsArray());
                case ("CreateSubItems", _, TableID.Links):
                    return CreateLinks(payload["linksData"].AsArray());
                case ("CreateSubItems", _, TableID.Attachments):
                    return Attach(itemType, itemID, request.FileName, request.FileContent);
            }
        }
        return Fail(CmdStatus.API_FAIL, $"unknown method: {request.Method} on {itemType}");
    }

    static IEnumerable<JsonNode> Menus() => project["menus"].AsArray();

    static JsonNode Menu(uint id) => Menus().FirstOrDefault(x => (uint)x["id"] == id);

    static (int, string, string) NotFound(string message)
    {
        return Fail(CmdStatus.kTargetNotFound, message);
    }

    static (int, string, string) CreateMenuItems(uint menuID, JsonArray items)
    {
        if (Menu(menuID) is not JsonNode menu)
        {
            return NotFound($"No menu has the id {menuID}.");
        }
        var created = new JsonArray();
        foreach (JsonNode item in items)
        {
            var newItem = new JsonObject { ["id"] = nextID++, ["label"] = (string)item["label"] };
            menu["items"].AsArray().Add(newItem);
            state["menuItems"].AsArray().Add(new JsonObject { ["menu"] = menuID, ["id"] = (uint)newItem["id"], ["label"] = (string)item["label"] });
            created.Add(newItem.DeepClone());
        }
        callNote = $"menu {menuID}: created " + string.Join(", ", created.Select(x => $"{x["id"]} '{x["label"]}'"));
        return Reply(created);
    }

    /// <summary>
    /// One entry per item in request order: {"id":n}, or {"error":{...}} for an item that lacks a required field, or
    /// whose type, a field or a menu value the project lacks.
    /// </summary>
    static (int, string, string) CreateItems(TableID itemType, JsonArray items)
    {
        var results = new List<object>();
        var notes = new List<string>();
        for (int i = 0; i < items.Count; i++)
        {
            string problem = CheckItem(itemType, items[i]);
            if (problem == null)
            {
                createdItems[nextID] = itemType;
                notes.Add($"{nextID}");
                results.Add(new { id = nextID++ });
            }
            else
            {
                notes.Add($"#{i} failed ({problem})");
                results.Add(new { error = new { code = (int)CmdStatus.kTargetNotFound, message = problem } });
            }
        }
        callNote = $"{itemType}: " + string.Join(", ", notes);
        return Reply(results);
    }

    static string CheckItem(TableID itemType, JsonNode item)
    {
        if (item == null)
        {
            return "The item holds no data.";
        }
        if (itemType == TableID.Requirements)
        {
            uint? typeID = (uint?)item["requirementType"]?["id"];
            if (!project["requirementTypes"].AsArray().Any(x => (uint)x["id"] == typeID))
            {
                return $"The requirement type {typeID} does not exist.";
            }
        }
        foreach (JsonNode required in project["fieldDefinitions"].AsArray().Where(x => (bool?)x["required"] == true && (TableID)(int)x["entityType"] == itemType))
        {
            if (!(item["fields"]?.AsArray() ?? new JsonArray()).Any(x => (int)x["id"] == (int)required["id"] && !string.IsNullOrWhiteSpace((string)x["string"])))
            {
                return $"The {required["label"]} field is required.";
            }
        }
        foreach (JsonNode field in item["fields"]?.AsArray() ?? new JsonArray())
        {
            int fieldID = (int)field["id"];
            JsonNode definition = project["fieldDefinitions"].AsArray().FirstOrDefault(x => (int)x["id"] == fieldID && (TableID)(int)x["entityType"] == itemType);
            if (definition == null)
            {
                return $"The field {fieldID} does not exist for this item.";
            }
            var menuValues = field["menuItemArray"]?.AsArray().ToList() ?? new List<JsonNode> { field["menuItem"] };
            foreach (JsonNode value in menuValues.Where(x => x != null))
            {
                JsonNode menuItem = Menu((uint)definition["menuID"])?["items"].AsArray()
                    .FirstOrDefault(x => value["id"] != null ? (uint)x["id"] == (uint)value["id"] : string.Equals((string)x["label"], (string)value["label"], StringComparison.OrdinalIgnoreCase));
                if (menuItem == null)
                {
                    return $"The menu value '{value["label"] ?? value["id"]}' of the %{definition["code"]}_L% field names no menu item.";
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The created nodes in input order, each with its created children in childNodes.childNodesData (never absent).
    /// </summary>
    static (int, string, string) CreateNodes(uint documentID, JsonArray nodes)
    {
        if (!createdItems.TryGetValue(documentID, out TableID table) || table != TableID.RequirementDocuments)
        {
            return NotFound($"No requirement document has the id {documentID}.");
        }
        string missing = AllNodes(nodes).Select(x => (uint)x["requirementID"]).Where(x => !createdItems.ContainsKey(x)).Select(x => x.ToString()).FirstOrDefault();
        if (missing != null)
        {
            return NotFound($"No requirement has the id {missing}.");
        }
        int top = topNodeCounts.GetValueOrDefault(documentID);
        var created = new JsonArray(nodes.Select(x => MakeNode(x, $"{++top}")).ToArray());
        topNodeCounts[documentID] = top;
        callNote = $"document {documentID}: created " + string.Join(", ", AllNodes(created).Select(x => $"{x["id"]} ({x["outlineNumber"]} -> {x["requirementID"]})"));
        return Reply(created);
    }

    static IEnumerable<JsonNode> AllNodes(JsonArray nodes) =>
        nodes.SelectMany(x => AllNodes(x["childNodes"]?["childNodesData"]?.AsArray() ?? new JsonArray()).Prepend(x));

    static JsonNode MakeNode(JsonNode node, string outlineNumber)
    {
        var node2 = new JsonObject { ["id"] = nextID++, ["requirementID"] = (uint)node["requirementID"], ["outlineNumber"] = outlineNumber };
        int child = 0;
        var children = (node["childNodes"]?["childNodesData"]?.AsArray() ?? new JsonArray()).Select(x => MakeNode(x, $"{outlineNumber}.{++child}"));
        node2["childNodes"] = new JsonObject { ["childNodesData"] = new JsonArray(children.ToArray()) };
        return node2;
    }

    /// <summary>
    /// {"linksData":[the created links in request order],"errors":[{"index":i,"code":n,"message":"..."}]}.
    /// </summary>
    static (int, string, string) CreateLinks(JsonArray links)
    {
        var created = new JsonArray();
        var errors = new List<object>();
        var notes = new List<string>();
        for (int i = 0; i < links.Count; i++)
        {
            JsonNode link = links[i];
            uint? definitionID = (uint?)link["linkDefinition"]?["id"];
            var ends = new[] { link["parentChildren"]?["parent"] }.Concat(link["parentChildren"]?["children"]?.AsArray() ?? new JsonArray())
                .Select(x => (uint?)x?["itemID"]).ToList();
            string problem = !project["linkDefinitions"].AsArray().Any(x => (uint)x["id"] == definitionID) ? $"The link definition {definitionID} does not exist."
                : ends.FirstOrDefault(x => x == null || !createdItems.ContainsKey(x.Value)) is uint missing ? $"No item has the id {missing}."
                : ends.Contains(null) ? "The link has no parent." : null;
            if (problem == null)
            {
                created.Add(new JsonObject { ["id"] = nextID, ["type"] = (string)link["type"], ["linkDefinition"] = new JsonObject { ["id"] = definitionID }, ["comment"] = (string)link["comment"] });
                notes.Add($"{nextID++} ({string.Join(" -> ", ends)})");
            }
            else
            {
                errors.Add(new { index = i, code = (int)CmdStatus.kTargetNotFound, message = problem });
                notes.Add($"#{i} failed ({problem})");
            }
        }
        callNote = "links: " + string.Join(", ", notes);
        return Reply(new { linksData = created, errors });
    }

    static (int, string, string) Attach(TableID itemType, uint itemID, string fileName, byte[] content)
    {
        if (!createdItems.TryGetValue(itemID, out TableID table) || table != itemType)
        {
            return NotFound($"No item has the id {itemID}.");
        }
        if (content == null)
        {
            return Fail(CmdStatus.FILENOTFOUND, $"The attachment '{fileName}' has no file.");
        }
        attachments[nextID] = (fileName, content);
        callNote = $"attachment {nextID} '{fileName}' ({content.Length} bytes) on {itemType} {itemID}";
        return Reply(new { id = nextID++, fileName, size = content.Length });
    }
}
