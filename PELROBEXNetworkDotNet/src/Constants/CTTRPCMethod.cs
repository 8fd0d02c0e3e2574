/*
 * RPC operations a request can name; CTTRPCConstants turns each into the method string sent to the
 * server.
 */
namespace PELROBEXNetworkDotNet.Constants
{
    public enum CTTRPCMethod
    {
        GetProjectList,
        GetAuthToken,
        GetItemList,
        CreateItems,
        UpdateItems,
        CreateSubItems,
        GetSubItems,
        UpdateSubItems,
        GenerateTestRuns,
        GetFiles,
        DeleteSubItems,
        GetProductVersion,
        RPCTest
    }
}
