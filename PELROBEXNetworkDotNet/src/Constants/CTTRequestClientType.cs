/*
 * Identifies the sending client kind, written to the native request as 16 bits.
 */
namespace PELROBEXNetworkDotNet.Constants
{
    public enum CTTRequestClientType : ushort
    {
        ClientUndefined = 0,
        ClientReqIFService = 'C' // 0x43
    }
}
