/*
 * Holds one RPC call's fields and copies them into the native request struct as UTF-8 buffers from
 * the native allocator; each instance takes the next ID from a shared counter when it is created.
 */
using System.Threading;

using PELROBEXNetworkDotNet.Constants;
using PELROBEXNetworkDotNet.Internal;

namespace PELROBEXNetworkDotNet
{
    public class CTTRPCRequest
    {
        /// <summary>
        /// IDs start at 1 and rise by one for each request created, across all threads.
        /// </summary>
        public uint RequestID { get; private set; } = CTTRPCRequestIDGenerator.GetNextRequestID();

        public string AuthToken { get; set; }

        public CTTRPCMethod Method { get; set; }

        public string PayloadJson { get; set; } = "{}";

        public string Filepath { get; set; }

        public string Filename { get; set; }

        public CTTRequestClientType ClientType { get; set; }

        internal void PopulateNativeRequest(ref RPCRequestInfo requestInfo)
        {
            // Null strings become IntPtr.Zero; Method must have an entry in
            // CTTRPCConstants.RPCMethodMap or GetMethodText throws.
            requestInfo.m_AuthToken = PELROBEXNetworkAPI.PtrToUTF8FromString(AuthToken);
            requestInfo.m_RPCMethodName = PELROBEXNetworkAPI.PtrToUTF8FromString(CTTRPCConstants.GetMethodText(Method));
            requestInfo.m_RequestID = RequestID;
            requestInfo.m_RPCPayload = PELROBEXNetworkAPI.PtrToUTF8FromString(PayloadJson);
            requestInfo.m_FilePath = PELROBEXNetworkAPI.PtrToUTF8FromString(Filepath);
            requestInfo.m_FileName = PELROBEXNetworkAPI.PtrToUTF8FromString(Filename);
            requestInfo.m_ClientType = (ushort)ClientType;
        }

        private static class CTTRPCRequestIDGenerator
        {
            static long requestCounter;

            public static uint GetNextRequestID()
            {
                // The 64-bit counter is truncated to 32 bits, so the 4294967296th request gets ID
                // 0 and numbering repeats from there.
                return (uint)Interlocked.Increment(ref requestCounter);
            }

        }

        public CTTRPCRequest()
        {
        }
    }
}
