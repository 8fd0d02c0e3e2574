/*
 * Checks that type, field and item identifiers, and record IDs, work as dictionary keys by value.
 * The display name given at construction plays no part in equality, so a key rebuilt from table
 * and number alone finds the same entry.
 */
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Constants;
using PELROBEXDotNetCore.Fields;
using Xunit;

namespace ReqIFExchange.Tests.Core;

public class CTTIdentifierTests
{
    [Fact]
    public void IdentifiersRebuiltWithoutNamesFindTheSameEntries()
    {
        var types = new Dictionary<(string, CTTTypeIdentifier), string>
        {
            { ("p", new CTTTypeIdentifier(TableID.Subtypes, 12, "Functional")), "functional" },
            { ("p", new CTTTypeIdentifier(TableID.RequirementDocuments, null, "Specification")), "document" }
        };
        // The stored key was built from an int and a name, and the lookup key from a RecordID with
        // no name, yet they match.
        Assert.Equal("functional", types[("p", new CTTTypeIdentifier(TableID.Subtypes, new RecordID(12)))]);
        // A key built with a null record matches one built with TypeConstants.ANY_ITEM, so the two
        // compare equal as keys.
        Assert.Equal("document", types[("p", new CTTTypeIdentifier(TableID.RequirementDocuments, TypeConstants.ANY_ITEM))]);
        // Only the record number differs from the stored key, which is enough for the lookup to
        // miss.
        Assert.False(types.ContainsKey(("p", new CTTTypeIdentifier(TableID.Subtypes, 13))));

        var fields = new Dictionary<CTTCompositeFieldIdentifier, int> { { new CTTCompositeFieldIdentifier(TableID.Requirements, -2, "Attachments"), 1 } };
        Assert.True(fields.ContainsKey(new CTTCompositeFieldIdentifier(TableID.Requirements, -2)));
        Assert.False(fields.ContainsKey(new CTTCompositeFieldIdentifier(TableID.RequirementDocuments, -2)));
    }

    [Fact]
    public void ItemsAreKeyedByItemTableAndRecord()
    {
        var requirementType = new CTTTypeIdentifier(TableID.Subtypes, 12, "Functional");
        var links = new Dictionary<CTTItemIdentifier, string> { { new CTTItemIdentifier(requirementType, 40), "req 40" } };

        // An item built from a Subtypes type equals one built from the Requirements table with the
        // same record, so items are keyed by item table and record, not by subtype.
        Assert.Equal("req 40", links[new CTTItemIdentifier(TableID.Requirements, 40)]);
        Assert.False(links.ContainsKey(new CTTItemIdentifier(TableID.RequirementDocuments, 40)));
        Assert.Equal(requirementType, new CTTItemIdentifier(requirementType, 40).TypeIdentifier);
        // Built from a table alone, an item's type identifier carries record 0.
        Assert.Equal(new CTTTypeIdentifier(TableID.Links, 0), new CTTItemIdentifier(TableID.Links, 3).TypeIdentifier);
        // A LinkDefinition type gives Links as the item's entity type.
        Assert.Equal(TableID.Links, new CTTItemIdentifier(new CTTTypeIdentifier(TableID.LinkDefinition, 2), 3).EntityType);
    }

    [Fact]
    public void RecordIDsCompareByValue()
    {
        // The uint key 5u converts implicitly to a RecordID.
        var byID = new Dictionary<RecordID, string> { { 5u, "five" } };
        Assert.Equal("five", byID[new RecordID(5)]);
        Assert.True(new RecordID(5) == 5u);
        // Comparing a RecordID with null is false, and a null RecordID cast to uint gives 0.
        Assert.True(new RecordID(5) != null);
        Assert.Equal(0u, (uint)(RecordID)null);
        Assert.True(new RecordID(1).IsValidRecordID());
        Assert.False(new RecordID(0).IsValidRecordID());
        // Both 0 and uint.MaxValue are rejected as record IDs, while 1 is accepted.
        Assert.False(((RecordID)uint.MaxValue).IsValidRecordID());
    }
}
