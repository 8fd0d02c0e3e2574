// Stand-in server: the answers to the RPC calls. Every reply payload is the envelope
// {"status":{"code":<CmdStatus>},"result":<JSON>,"error":{"message":"..."}}.
using System.Text.Json;
using PELROBEXDotNetCore;

namespace PELROBEXServer;

public static partial class RPCHandlers
{
    public static string ProjectName => (string)project["name"];
    public static string ProjectUUID => (string)project["uuid"];

    public static (int status, string payloadJson, string error) Handle(Request request)
    {
        switch (request.Method)
        {
            case "GetProductVersion":
                return Reply(new { major = 1, minor = 0, build = 0, version = "1.0.0 (stand-in)" });
            default:
                try
                {
                    return HandleProjectCall(request);
                }
                finally
                {
                    SaveState();
                }
        }
    }

    static (int, string, string) Reply(object result)
    {
        return ((int)CmdStatus.OK, Envelope(CmdStatus.OK, result, ""), null);
    }

    static (int, string, string) Fail(CmdStatus status, string message)
    {
        return ((int)status, Envelope(status, new { }, message), message);
    }

    static string Envelope(CmdStatus status, object result, string message)
    {
        return JsonSerializer.Serialize(new { status = new { code = (int)status }, result, error = new { message } });
    }
}
