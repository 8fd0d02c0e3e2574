/*
 * Managed form of an RPC reply: it decodes the native response's status code, error text and JSON
 * payload, and judges success through CTTConstants.
 */
using PELROBEXDotNetCore;

using PELROBEXNetworkDotNet.Internal;

namespace PELROBEXNetworkDotNet
{
    public class CTTRPCResponse
    {
        public CTTRPCResponse()
        {
            // Until filled from a native response, the status is NONE and both strings are null.
            CmdStat = CmdStatus.NONE;
            ErrorMessage = null;
            PayloadJson = null;
        }

        public CmdStatus CmdStat { get; set; }

        public string ErrorMessage { get; set; }

        public string PayloadJson { get; set; }

        public bool IsSuccess()
        {
            return CTTConstants.IsSuccess(CmdStat);
        }

        internal void PopulateFromNativeResponse(ref RPCResponseInfo nativeResponse)
        {
            CmdStat = CTTConstants.ConvertCmdStatus(nativeResponse.m_CmdStatus);
            // The uint lengths are cast to int, so a length above int.MaxValue turns negative and
            // the string is then read up to its terminator.
            ErrorMessage = PELROBEXNetworkAPI.StringFromPtrToUtf8(nativeResponse.m_ErrorMessage, (int)nativeResponse.m_ErrorMessageLength);
            PayloadJson = PELROBEXNetworkAPI.StringFromPtrToUtf8(nativeResponse.m_Payload, (int)nativeResponse.m_PayloadByteLength);
        }
    }
}
