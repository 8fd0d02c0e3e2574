/*
 * Sends RPC requests to one server through the native layer. Connection info is set at
 * construction and handed out only as copies, while the temp directory can change under its own
 * lock. Each send stamps the client type onto the request, then passes it with a copy of the
 * connection info and the current temp directory to PELROBEXNetworkAPI.SendRPCRequest; the async
 * form runs the same call on a thread-pool task.
 */
using System.IO;
using System.Threading.Tasks;

using PELROBEXNetworkDotNet.Constants;
using PELROBEXNetworkDotNet.Internal;

namespace PELROBEXNetworkDotNet
{
    public class CTTClient : ITTClient
    {
        readonly CTTRequestClientType clientType;
        CTTServerConnectionInfo serverInfo = new CTTServerConnectionInfo("localhost", 99);
        readonly object tempDirLock = new object();
        string tempDirectory = string.Empty;

        public CTTClient(CTTServerConnectionInfo connectionInfo, CTTRequestClientType clientType, string tempDirectory = null)
        {
            ServerInfo = connectionInfo;
            this.clientType = clientType;
            // A null argument falls back to the system temp path.
            TempDirectory = tempDirectory ?? Path.GetTempPath();
        }

        public CTTServerConnectionInfo ServerInfo
        {
            get
            {
                CTTServerConnectionInfo result = null;
                lock (serverInfo)
                {
                    // Returns a memberwise copy, so callers cannot change the address, port or key
                    // this client sends with.
                    result = serverInfo.Clone() as CTTServerConnectionInfo;
                }
                return result;
            }
            private set
            {
                lock (serverInfo)
                {
                    serverInfo = value;
                }
            }
        }

        public string TempDirectory
        {
            get
            {
                string result = null;
                lock (tempDirLock)
                {
                    result = tempDirectory;
                }
                return result;
            }
            set
            {
                lock (tempDirLock)
                {
                    tempDirectory = value;
                }
            }
        }

        public CTTRPCResponse SendRequest(CTTRPCRequest request)
        {
            // This changes the caller's request object, which keeps the new ClientType after the
            // call.
            request.ClientType = clientType;
            return PELROBEXNetworkAPI.SendRPCRequest(ServerInfo, TempDirectory, request);
        }

        public Task<CTTRPCResponse> SendRequestAsync(CTTRPCRequest request)
        {
            // Exceptions thrown by SendRequest surface when the task is awaited.
            return Task.Run(() => { return SendRequest(request); });
        }
    }
}
