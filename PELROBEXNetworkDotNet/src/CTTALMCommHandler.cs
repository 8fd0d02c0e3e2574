namespace PELROBEXNetworkDotNet
{
    /// <summary>
    /// Named by the service's heartbeat in a using static; it has no members.
    /// </summary>
    public static class CTTALMCommHandler
    {
    }
}
