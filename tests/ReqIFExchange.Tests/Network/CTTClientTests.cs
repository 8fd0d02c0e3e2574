/*
 * Sends requests through CTTClient to an in-process FrameServer on loopback and checks both
 * directions: every field of the written frame, including a large file and non-ASCII text, and the
 * status, payload and error read back. A refused connection comes back as a failed response, and a
 * method with no wire name throws.
 */
using System.Net;
using System.Net.Sockets;
using PELROBEXDotNetCore;
using PELROBEXNetworkDotNet;
using PELROBEXNetworkDotNet.Constants;
using PELROBEXNetworkDotNet.Internal;
using Xunit;

namespace ReqIFExchange.Tests.Network;

/// <summary>
/// CTTClient through the native stand-in: what goes on the wire and what comes back.
/// </summary>
public class CTTClientTests
{
    [Theory]
    [InlineData(CmdStatus.INVALIDSESSION, "{\"status\":{\"code\":7},\"result\":{\"name\":\"Größe\"}}", "session expired ü")]
    [InlineData(CmdStatus.OK, "{\"result\":[]}", null)]
    public void Request_arrives_whole_and_reply_comes_back(CmdStatus status, string replyPayload, string replyError)
    {
        string file = Path.GetTempFileName();
        // 70000 bytes is more than a 16-bit length can hold.
        byte[] fileBytes = Enumerable.Range(0, 70000).Select(i => (byte)(i * 7)).ToArray();
        File.WriteAllBytes(file, fileBytes);
        // The server answers with these values, so the first case returns a non-OK status with a
        // non-ASCII error and the second returns OK with a null error.
        using var server = new FrameServer((uint)status, replyPayload, replyError);
        var client = new CTTClient(new CTTServerConnectionInfo("127.0.0.1", (ushort)server.Port, "rsa-key"),
            CTTRequestClientType.ClientReqIFService);
        var request = new CTTRPCRequest
        {
            Method = CTTRPCMethod.GetItemList,
            AuthToken = "a.b.c",
            PayloadJson = "{\"title\":\"Ünïcode ✓\"}",
            Filepath = file,
            Filename = "upload.bin"
        };

        CTTRPCResponse response = client.SendRequest(request);
        FrameServer.Frame frame = server.WaitForFrame();
        File.Delete(file);

        Assert.Equal(request.RequestID, frame.RequestId);
        // The client type goes on the wire as the character code of 'C'.
        Assert.Equal((ushort)'C', frame.ClientType);
        Assert.Equal(1, frame.Flags);
        // GetItemList is sent as "GetItems", so the wire name comes from a mapping and not from
        // the enum member's name.
        Assert.Equal("GetItems", frame.Method);
        Assert.Equal("a.b.c", frame.AuthToken);
        Assert.Equal("{\"title\":\"Ünïcode ✓\"}", frame.PayloadJson);
        Assert.Equal("upload.bin", frame.FileName);
        Assert.Equal(fileBytes, frame.FileContent);
        Assert.Equal(status, response.CmdStat);
        Assert.Equal(status == CmdStatus.OK, response.IsSuccess());
        Assert.Equal(replyPayload, response.PayloadJson);
        Assert.Equal(replyError, response.ErrorMessage);
    }

    [Fact]
    public void Refused_port_gives_failed_response_with_RPCDLL_FAIL()
    {
        // Binding to port 0, reading the port and stopping at once yields a port that is most
        // likely closed, so the connection is refused.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        ushort port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var client = new CTTClient(new CTTServerConnectionInfo("127.0.0.1", port), CTTRequestClientType.ClientReqIFService);

        CTTRPCResponse response = client.SendRequest(new CTTRPCRequest { Method = CTTRPCMethod.GetProductVersion });

        Assert.False(response.IsSuccess());
        Assert.Equal(CmdStatus.RPCDLL_FAIL, response.CmdStat);
        Assert.Contains("refused", response.ErrorMessage);
    }

    [Fact]
    public void Method_without_wire_name_throws_CTTRequestFailedException()
    {
        var client = new CTTClient(new CTTServerConnectionInfo("127.0.0.1", 1), CTTRequestClientType.ClientReqIFService);

        // GetProjectList has no wire name; the failed lookup surfaces as a KeyNotFoundException
        // wrapped in CTTRequestFailedException instead of a failed response.
        var ex = Assert.Throws<CTTRequestFailedException>(() => client.SendRequest(new CTTRPCRequest { Method = CTTRPCMethod.GetProjectList }));

        Assert.IsType<KeyNotFoundException>(ex.InnerException);
    }
}
