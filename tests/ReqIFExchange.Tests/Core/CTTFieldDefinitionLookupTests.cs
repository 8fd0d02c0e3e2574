/*
 * Builds a lookup over six field definitions in three tables and checks the ways of finding one.
 * Lookup by code and by display name both ignore case and stay within the requested table. Lookup
 * by composite identifier matches on table and id. The Links table also reaches definitions
 * declared under ReqIFLinkFields. Code-or-name lookup tries the code before the name, and the
 * filter selects by table, read-only state and user/customer menu type.
 */
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Fields;
using Xunit;

namespace ReqIFExchange.Tests.Core;

public class CTTFieldDefinitionLookupTests
{
    private static CTTFieldDefinitionLookup CreateLookup() => new CTTFieldDefinitionLookup(new CTTFieldDefinition[]
    {
        new CTTFieldDefinitionSingleLineString(new CTTCompositeFieldIdentifier(TableID.Requirements, 1), "RQSUM", "Summary", "Requirement Summary", false, false, true),
        new CTTFieldDefinitionMultiLineString(new CTTCompositeFieldIdentifier(TableID.Requirements, 2), "RQDSC", "RQSUM", "Description", false, false, true),
        new CTTFieldDefinitionInteger(new CTTCompositeFieldIdentifier(TableID.Requirements, 3), "RQNUM", "Number", "Number", false, false, false),
        new CTTFieldDefinitionUserCustomerMenu(new CTTCompositeFieldIdentifier(TableID.Requirements, 4), "RQOWN", "Owner", "Owner", false, false, true, 9, false),
        new CTTFieldDefinitionSingleLineString(new CTTCompositeFieldIdentifier(TableID.RequirementDocuments, 1), "RDNAM", "Name", "Document Name", false, false, true),
        new CTTFieldDefinitionSingleLineString(new CTTCompositeFieldIdentifier(TableID.ReqIFLinkFields, 5), "LNKNOTE", "Note", "Link Note", true, false, true)
    });

    [Fact]
    public void FindsByCodeAndNameWithinTheTableAndItsAliases()
    {
        var lookup = CreateLookup();

        Assert.Equal(1, lookup.GetFieldDefinition(TableID.Requirements, "rqsum").FieldID.Id);
        Assert.Equal(1, lookup.GetFieldDefinition(TableID.Requirements, (CTTFieldCode)"RQSUM").FieldID.Id);
        // RQSUM exists only under Requirements, so asking the RequirementDocuments table gives
        // null rather than a match from another table.
        Assert.Null(lookup.GetFieldDefinition(TableID.RequirementDocuments, "RQSUM"));
        Assert.Equal("RDNAM", (string)lookup.GetFieldDefinitionByName(TableID.RequirementDocuments, "document name").FieldCode);
        Assert.Equal("RQNUM", (string)lookup.GetFieldDefinitionByName(TableID.Requirements, "Number").FieldCode);
        // No Requirements field has the name "Name"; the name belongs only to a definition in
        // RequirementDocuments.
        Assert.Null(lookup.GetFieldDefinitionByName(TableID.Requirements, "Name"));
        // The name carried inside the identifier differs from the definition's, yet table and id
        // alone find field 3.
        Assert.Equal(3, lookup.GetFieldDefinition(new CTTCompositeFieldIdentifier(TableID.Requirements, 3, "other name")).FieldID.Id);
        // Field 5 was declared under ReqIFLinkFields but is expected to be found when asking for
        // the Links table, by code and by identifier.
        Assert.Equal(5, lookup.GetFieldDefinition(TableID.Links, "LNKNOTE").FieldID.Id);
        Assert.Equal(5, lookup.GetFieldDefinition(new CTTCompositeFieldIdentifier(TableID.Links, 5)).FieldID.Id);
    }

    [Fact]
    public void CodeOrNamePrefersTheCode()
    {
        var lookup = CreateLookup();

        // Field 2 is labelled "RQSUM", the code of field 1.
        Assert.Equal(1, lookup.GetFieldDefinitionByCodeOrName(TableID.Requirements, "RQSUM").FieldID.Id);
        Assert.Equal(2, lookup.GetFieldDefinitionByCodeOrName(TableID.Requirements, "Description").FieldID.Id);
        // RDNAM is a code in RequirementDocuments, so within Requirements neither the code nor the
        // name matches.
        Assert.Null(lookup.GetFieldDefinitionByCodeOrName(TableID.Requirements, "RDNAM"));
    }

    [Fact]
    public void FilterSelectsTableReadonlyAndUserCustomerFields()
    {
        var lookup = CreateLookup();

        var all = lookup.GetFieldDefinitions(new CTTFieldDefinitionFilter(TableID.Requirements)).Select(x => x.FieldID.Id);
        var editable = lookup.GetFieldDefinitions(new CTTFieldDefinitionFilter(TableID.Requirements)
        {
            IncludeReadonly = false,
            IncludeUserCustomer = false
        }).Select(x => x.FieldID.Id);

        // Results are expected in the order the definitions were given to the lookup.
        Assert.Equal(new[] { 1, 2, 3, 4 }, all);
        // Field 4 drops out as a user/customer menu and field 3 as read-only, leaving 1 and 2.
        Assert.Equal(new[] { 1, 2 }, editable);
        Assert.Equal(new[] { 5 }, lookup.GetFieldDefinitions(new CTTFieldDefinitionFilter(TableID.Links)).Select(x => x.FieldID.Id));
        // A table with no definitions gives an empty sequence, not null.
        Assert.Empty(lookup.GetFieldDefinitions(new CTTFieldDefinitionFilter(TableID.Defects)));
    }
}
