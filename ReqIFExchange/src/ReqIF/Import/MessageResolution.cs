/*
 * How an import message was resolved: auto-corrected, not imported, or left unchanged.
 */
namespace ReqIFExchange.ReqIF.Import
{
    public enum MessageResolution
    {
        AutoCorrected,
        NotImported,
        NoChange
    }
}
