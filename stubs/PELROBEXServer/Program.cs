// Stand-in for the PELROBEX application server (the real one cannot be had here). It listens on 127.0.0.1 only and
// answers the frames the native stand-in (stubs/PELROBEXNetwork) sends; RPCHandlers.cs holds the answers.
// Frame, little-endian; str/blob = u32 length + bytes, 0xFFFFFFFF = null:
//   request : "PRX1" u64 requestId, u16 clientType, u16 flags, str method, str authToken, str payloadJson,
//             str fileName, blob fileContent
//   response: u32 cmdStatus, str payloadJson, str errorMessage
// Usage: dotnet run --project stubs/PELROBEXServer -- --port N   (N = 0 picks a free port)
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

namespace PELROBEXServer;

public static class Program
{
    public static void Main(string[] args)
    {
        int port = 0;
        for (int i = 0; i < args.Length - 1; i++)
            if (args[i] == "--port")
                port = int.Parse(args[i + 1]);

        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"Session token: {MakeToken()}");
        Console.WriteLine($"Listening on 127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}");
        // Dedicated threads: callers block pool threads in the native call, so a pool-based server would starve.
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    static string MakeToken()
    {
        static string B64(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        string payload = JsonSerializer.Serialize(new
        {
            projectUUID = RPCHandlers.ProjectUUID,
            projectName = RPCHandlers.ProjectName,
            exp = DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeSeconds()
        });
        return $"{B64("{\"alg\":\"none\",\"typ\":\"JWT\"}")}.{B64(payload)}.{B64("stand-in")}";
    }

    static void Serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                var reader = new BinaryReader(stream, Encoding.UTF8);
                if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "PRX1")
                    throw new InvalidDataException("not a PRX1 frame");
                var request = new Request(reader.ReadUInt64(), reader.ReadUInt16(), reader.ReadUInt16(), Str(reader),
                    Str(reader), Str(reader), Str(reader), Blob(reader));

                (int status, string payloadJson, string error) = RPCHandlers.Handle(request);
                Console.WriteLine($"#{request.RequestId} {request.Method} client={request.ClientType} -> {status}"
                    + (error == null ? "" : $" ({error})") + (RPCHandlers.TakeCallNote() is string note ? $": {note}" : ""));

                var writer = new BinaryWriter(stream);
                writer.Write((uint)status);
                WriteBlob(writer, payloadJson == null ? null : Encoding.UTF8.GetBytes(payloadJson));
                WriteBlob(writer, error == null ? null : Encoding.UTF8.GetBytes(error));
                writer.Flush();
            }
            catch (Exception ex) when (ex is IOException or InvalidDataException or EndOfStreamException)
            {
                Console.WriteLine($"bad frame: {ex.Message}");
            }
        }
    }

    static byte[] Blob(BinaryReader reader)
    {
        uint length = reader.ReadUInt32();
        return length == uint.MaxValue ? null : reader.ReadBytes(checked((int)length));
    }

    static string Str(BinaryReader reader)
    {
        byte[] bytes = Blob(reader);
        return bytes == null ? null : Encoding.UTF8.GetString(bytes);
    }

    static void WriteBlob(BinaryWriter writer, byte[] bytes)
    {
        writer.Write(bytes == null ? uint.MaxValue : (uint)bytes.Length);
        if (bytes != null)
            writer.Write(bytes);
    }
}
