/*
 * Mirrors the native request struct field by field; with sequential layout, the field order and
 * sizes must match the native definition, and every string travels as a pointer to a UTF-8 buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace PELROBEXNetworkDotNet.Internal
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct RPCRequestInfo
    {
        public IntPtr m_AuthToken;      // UTF-8 string

        public IntPtr m_RPCMethodName;  // UTF-8 string

        /// <summary>
        /// Eight bytes wide, though the managed RequestID is a uint widened on assignment.
        /// </summary>
        [MarshalAs(UnmanagedType.U8)]
        public ulong m_RequestID;

        public IntPtr m_TempDirectory;  // UTF-8 string

        public IntPtr m_RPCPayload;     // UTF-8 string

        public IntPtr m_ServerAddress; // UTF-8 string

        [MarshalAs(UnmanagedType.U2)]
        public ushort m_ServerPort;

        public IntPtr m_ServerRSAPublicKey; // UTF-8 string

        public IntPtr m_FilePath;       // UTF-8 string
        public IntPtr m_FileName;       // UTF-8 string

        [MarshalAs(UnmanagedType.U2)]
        public ushort m_ClientType;
    }
}
