/*
 * Wraps the sequence of previous import type mappings returned to clients.
 */
using System.Collections.Generic;

namespace ReqIFExchange.Controllers.Results
{
    public class CTTGetImportTypeMappingsResult
    {
        public IEnumerable<CTTPreviousImportTypeMapping> Mappings { get; set; }
    }
}
