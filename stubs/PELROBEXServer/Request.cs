// Stand-in server: one request frame as it arrived (see Program.cs for the frame).
namespace PELROBEXServer;

public record Request(ulong RequestId, ushort ClientType, ushort Flags, string Method, string AuthToken, string PayloadJson,
    string FileName, byte[] FileContent);
