/*
 * Maps each RPC method enum value to the method name sent to the server, used when a request is
 * written into the native struct.
 */
using System.Collections.Generic;

namespace PELROBEXNetworkDotNet.Constants
{
    public class CTTRPCConstants
    {
        /// <summary>
        /// Some names differ from the enum: GetItemList is sent as GetItems and RPCTest as rpctest.
        /// An enum value with no entry here cannot be sent.
        /// </summary>
        public readonly static Dictionary<CTTRPCMethod, string> RPCMethodMap = new Dictionary<CTTRPCMethod, string>
        {
            { CTTRPCMethod.GetAuthToken, "GetAuthToken" },
            { CTTRPCMethod.GetItemList, "GetItems" },
            { CTTRPCMethod.CreateItems, "CreateItems" },
            { CTTRPCMethod.UpdateItems, "UpdateItems" },
            { CTTRPCMethod.CreateSubItems, "CreateSubItems" },
            { CTTRPCMethod.GetSubItems, "GetSubItems" },
            { CTTRPCMethod.UpdateSubItems, "UpdateSubItems" },
            { CTTRPCMethod.GenerateTestRuns, "GenerateTestRuns" },
            { CTTRPCMethod.GetFiles, "GetFiles" },
            { CTTRPCMethod.DeleteSubItems, "DeleteSubItems" },
            { CTTRPCMethod.GetProductVersion, "GetProductVersion" },
            { CTTRPCMethod.RPCTest, "rpctest" },
        };

        public static string GetMethodText(CTTRPCMethod inMethod)
        {
            // The indexer throws KeyNotFoundException for a value missing from the map.
            return RPCMethodMap[inMethod];
        }
    }

}
