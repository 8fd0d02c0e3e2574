/*
 * Where an import message came from: the ReqIF file, the mapping file, HelixPELROBEX, or an
 * unknown source.
 */
namespace ReqIFExchange.ReqIF.Import
{
    public enum MessageSource
    {
        Unknown,
        ReqIfFile,
        MappingFile,
        HelixPELROBEX
    }
}
