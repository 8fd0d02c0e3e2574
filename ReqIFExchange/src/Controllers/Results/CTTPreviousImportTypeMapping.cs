/*
 * One previously saved import type mapping offered to clients: its ID, description, last use time,
 * source file name, and its counts of matching, mapped and total IDs.
 */
using System;

namespace ReqIFExchange.Controllers.Results
{
    public class CTTPreviousImportTypeMapping
    {
        public uint Id { get; set; }
        public string Description { get; set; }
        public DateTimeOffset LastUsed { get; set; }
        public int MatchingIDCount { get; set; }
        public int MappingTotalCount { get; set; }
        public int TotalIDCount { get; set; }
        public string Filename { get; set; }
    }
}
