/*
 * Bridges managed code to the native network library, whose use CTTALMNetworkModule brackets with
 * Init and Cleanup. Strings go to native code as NUL-terminated UTF-8 copies in buffers from the
 * native allocator, and come back as managed strings decoded from a pointer and a length.
 * SendRPCRequest drives a whole call: it obtains a native request, fills it from the connection
 * info, temp directory and request, sends it, decodes the response and frees both native structs
 * whatever happens.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

using PELROBEXNetworkDotNet.Constants;

namespace PELROBEXNetworkDotNet.Internal
{
    internal static class PELROBEXNetworkAPI
    {
        private static class NativeMethods
        {
            /// <summary>
            /// Every import binds to this DLL with the cdecl convention.
            /// </summary>
            private const string NativeLibraryName = "PELROBEXNetwork.dll";

            [DllImport(NativeLibraryName, CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.U4)]
            public extern static uint GetNetworkAPIVersion();

            #region Initialization / Termination

            /// <summary>
            /// With no MarshalAs attribute, the bool return is marshalled as a 4-byte Win32 BOOL.
            /// </summary>
            [DllImport(NativeLibraryName, CallingConvention = CallingConvention.Cdecl)]
            public extern static bool Init();

            [DllImport(NativeLibraryName, CallingConvention = CallingConvention.Cdecl)]
            public extern static bool Cleanup();

            [DllImport(NativeLibraryName, CallingConvention = CallingConvention.Cdecl)]
            public extern static IntPtr AllocateStringBuffer([MarshalAs(UnmanagedType.U4)] uint length);

            [DllImport(NativeLibraryName, CallingConvention = CallingConvention.Cdecl)]
            public extern static void FreeStringBuffer(IntPtr pBuffer);

            [DllImport(NativeLibraryName, CallingConvention = CallingConvention.Cdecl)]
            public extern static IntPtr CreateRPCRequest();

            [DllImport(NativeLibraryName, CallingConvention = CallingConvention.Cdecl)]
            public extern static void FreeRPCRequestInfo(System.IntPtr pRequestInfo);

            #endregion

            #region RPC Methods

            [DllImport(NativeLibraryName, CallingConvention = CallingConvention.Cdecl)]
            public extern static IntPtr SendRPCRequest(System.IntPtr pRequestInfo);

            [DllImport(NativeLibraryName, CallingConvention = CallingConvention.Cdecl)]
            public extern static void FreeRPCResponseInfo(IntPtr pResponseInfo);

            #endregion
        }

        public static uint Version => NativeMethods.GetNetworkAPIVersion();

        public static bool Init()
        {
            return NativeMethods.Init();
        }

        public static bool Cleanup()
        {
            return NativeMethods.Cleanup();
        }

        internal static IntPtr PtrToUTF8FromString(string managedString)
        {
            IntPtr pUTFString = IntPtr.Zero;
            if (managedString != null)
            {
                // The extra byte stays zero and serves as the terminator; for example "héllo"
                // takes 6 UTF-8 bytes, so the buffer is 7 bytes.
                byte[] utf8Buffer = new byte[Encoding.UTF8.GetByteCount(managedString) + 1];
                Encoding.UTF8.GetBytes(managedString, 0, managedString.Length, utf8Buffer, 0);

                // The managed array is only a staging copy; the bytes end up in a buffer from the
                // native allocator, matching the native side's ownership of request strings.
                pUTFString = NativeMethods.AllocateStringBuffer((uint)utf8Buffer.Length);
                Marshal.Copy(utf8Buffer, 0, pUTFString, utf8Buffer.Length);
            }
            return pUTFString;
        }

        /// <summary>
        /// Returns null for IntPtr.Zero; a negative length reads up to the terminator.
        /// </summary>
        internal static string StringFromPtrToUtf8(IntPtr pUTFString, int byteLength)
        {
            if (pUTFString == IntPtr.Zero)
                return null;
            // With a length, exactly that many bytes are decoded and no terminator is needed.
            return byteLength < 0 ? Marshal.PtrToStringUTF8(pUTFString) : Marshal.PtrToStringUTF8(pUTFString, byteLength);
        }

        /// <summary>
        /// The native side owns and frees every buffer handed to the request and the response.
        /// A failed command status is returned; any other failure but a network exception becomes
        /// CTTRequestFailedException.
        /// </summary>
        internal static CTTRPCResponse SendRPCRequest(CTTServerConnectionInfo serverInfo, string tempDirectory, CTTRPCRequest request)
        {
            IntPtr pRequest = IntPtr.Zero;
            IntPtr pResponse = IntPtr.Zero;
            try
            {
                // The native side allocates the request struct; its fields are read into a managed
                // copy, edited there, then written back.
                pRequest = NativeMethods.CreateRPCRequest();
                if (pRequest == IntPtr.Zero)
                    throw new InvalidOperationException("CreateRPCRequest returned no request.");

                RPCRequestInfo requestInfo = Marshal.PtrToStructure<RPCRequestInfo>(pRequest);
                try
                {
                    // Connection fields go first, then the temp directory, then the request's own
                    // fields; the three sets touch different fields.
                    serverInfo.PopulateNativeRequest(ref requestInfo);
                    requestInfo.m_TempDirectory = PtrToUTF8FromString(tempDirectory);
                    request.PopulateNativeRequest(ref requestInfo);
                }
                finally
                {
                    // Writing back in finally keeps buffers already allocated reachable from the
                    // native struct even if population throws, so freeing the request covers them.
                    Marshal.StructureToPtr(requestInfo, pRequest, false);
                }

                pResponse = NativeMethods.SendRPCRequest(pRequest);
                if (pResponse == IntPtr.Zero)
                    throw new InvalidOperationException("SendRPCRequest returned no response.");

                // The response is copied out and decoded into managed strings before it is freed
                // below, so the returned object holds no pointers into native memory.
                RPCResponseInfo responseInfo = Marshal.PtrToStructure<RPCResponseInfo>(pResponse);
                CTTRPCResponse response = new CTTRPCResponse();
                response.PopulateFromNativeResponse(ref responseInfo);
                return response;
            }
            catch (Exception ex) when (ex is not CTTALMNetworkException)
            {
                // Network exceptions pass through unchanged; everything else, including the two
                // InvalidOperationException checks above, is wrapped here.
                throw new CTTRequestFailedException(ex);
            }
            finally
            {
                // The response is freed before the request, and each only if it was obtained.
                if (pResponse != IntPtr.Zero)
                    NativeMethods.FreeRPCResponseInfo(pResponse);
                if (pRequest != IntPtr.Zero)
                    NativeMethods.FreeRPCRequestInfo(pRequest);
            }
        }
    }
}
