/*
 * Contract for sending an RPC request and receiving its response synchronously.
 */
namespace PELROBEXNetworkDotNet
{
    public interface ITTClient
    {
        CTTServerConnectionInfo ServerInfo { get; }
        string TempDirectory { get; set; }

        CTTRPCResponse SendRequest(CTTRPCRequest request);
    }
}
