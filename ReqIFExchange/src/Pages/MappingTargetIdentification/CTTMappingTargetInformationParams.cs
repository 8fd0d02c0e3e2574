/*
 * Carries a single settable username value for the mapping-target pages.
 */
using PELROBEXDotNetCore;

namespace ReqIFExchange.Pages.MappingTargetIdentification;

public class CTTMappingTargetInformationParams
{
    public string username { get; set; }
}
