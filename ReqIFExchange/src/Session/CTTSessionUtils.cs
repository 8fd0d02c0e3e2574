/*
 * Reads and writes the session ID carried in the "x-session-id" HTTP header.
 */
using PELROBEXDotNetCore;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using ReqIFExchange.RPC;

namespace ReqIFExchange.Session;

public class CTTSessionUtils
{
    private const string SessionIDHeader = "x-session-id";

    public static string? GetSessionID(IHeaderDictionary headers)
    {
        string? result = null;
        StringValues values = headers[SessionIDHeader];
        // An absent header yields an empty StringValues, so null is returned; with several values,
        // only the first is used.
        if (values.Count > 0)
        {
            result = values[0];
        }

        return result;
    }

    /// <summary>
    /// Assignment replaces any existing value of the header.
    /// </summary>
    public static void SetSessionID(IHeaderDictionary headers, string sessionID)
        => headers[SessionIDHeader] = sessionID;
}
