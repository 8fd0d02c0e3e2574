using System;
using System.Runtime.InteropServices;

namespace PELROBEXNetworkDotNet.Internal
{
    /// <summary>
    /// Must stay in step with the native response layout. The length fields give byte counts
    /// without the terminator.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct RPCResponseInfo
    {
        public IntPtr m_Payload;            // NUL-terminated UTF-8 C string

        [MarshalAs(UnmanagedType.U4)]
        public uint m_PayloadByteLength;

        public IntPtr m_ErrorMessage;       // NUL-terminated UTF-8 C string

        [MarshalAs(UnmanagedType.U4)]
        public uint m_ErrorMessageLength;

        /// <summary>
        /// CTTConstants.ConvertCmdStatus turns this into a CmdStatus.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public uint m_CmdStatus;            // CmdStatus encoded as Int32
    }

}
