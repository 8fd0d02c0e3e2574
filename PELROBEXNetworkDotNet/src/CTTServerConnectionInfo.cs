/*
 * Describes the server to reach (address, port and optional RSA public key) and writes these into
 * the native request struct; clients hold copies made through Clone, so changing one copy does not
 * affect another.
 */
using System;
using PELROBEXNetworkDotNet.Internal;

namespace PELROBEXNetworkDotNet
{

    public class CTTServerConnectionInfo : ICloneable
    {
        public string Address { get; set; } = "localhost";

        public ushort Port { get; set; } = 99;

        public string RSAKey { get; set; } = string.Empty;

        public CTTServerConnectionInfo()
        {
        }

        public CTTServerConnectionInfo(string address, ushort port, string rsaKey = null)
        {
            Address = address;
            Port = port;
            // Null becomes empty, so this constructor never leaves RSAKey null.
            RSAKey = (rsaKey == null ? string.Empty : rsaKey);
        }

        #region ICloneable Methods

        public object Clone()
        {
            // A shallow copy suffices because every field is a string or a value type.
            return this.MemberwiseClone();
        }

        #endregion

        #region Native Connections

        internal void PopulateNativeRequest(ref RPCRequestInfo nativeRequest)
        {
            nativeRequest.m_ServerAddress = PELROBEXNetworkAPI.PtrToUTF8FromString(Address);
            nativeRequest.m_ServerPort = Port;
            // A blank or whitespace key leaves m_ServerRSAPublicKey as the native CreateRPCRequest
            // set it.
            if (string.IsNullOrWhiteSpace(RSAKey) == false)
            {
                nativeRequest.m_ServerRSAPublicKey = PELROBEXNetworkAPI.PtrToUTF8FromString(RSAKey);
            }
        }

        #endregion

    }
}
