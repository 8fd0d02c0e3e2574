/*
 * Checks the command and field permission lookups. Command options are boolean lists indexed by
 * command number, added once with a null subtype for the general case and once per subtype. In the
 * cases below, a command is allowed for a subtype only if the general list and that subtype's
 * list, where one exists, both allow it. Field restrictions are added the same way. A field with
 * no entry anywhere is allowed, and the AnySubtype queries fold the general and all subtype
 * entries together.
 */
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Fields;
using PELROBEXDotNetCore.Security;
using Xunit;

namespace ReqIFExchange.Tests.Core;

public class CTTSecurityTests
{
    /// <summary>
    /// Builds one entry per command up to LastCommand, true only at the positions of the given
    /// commands.
    /// </summary>
    private static List<bool> Options(params CTTCommandSecurity[] allowed)
    {
        // The +1 makes LastCommand itself a valid index.
        var options = new List<bool>(new bool[(int)CTTCommandSecurity.LastCommand + 1]);
        foreach (var command in allowed)
        {
            options[(int)command] = true;
        }
        return options;
    }

    [Fact]
    public void CommandNeedsGeneralAndSubtypePermission()
    {
        var security = new CTTSecurityLookup();
        security.AddSecurityOptions(Options(CTTCommandSecurity.ReqIFImport, CTTCommandSecurity.ViewRequirements), null);
        // Subtype 7 lacks ReqIFImport, subtype 8 has it, and subtype 9 gets no list at all.
        security.AddSecurityOptions(Options(CTTCommandSecurity.ViewRequirements), 7u);
        security.AddSecurityOptions(Options(CTTCommandSecurity.ReqIFImport, CTTCommandSecurity.AddRequirements), 8u);

        Assert.True(security.CanUserDo(CTTCommandSecurity.ReqIFImport));
        Assert.False(security.CanUserDo(CTTCommandSecurity.ReqIFImport, 7u));
        Assert.True(security.CanUserDo(CTTCommandSecurity.ReqIFImport, 8u));
        // With no list for subtype 9, the general list alone decides.
        Assert.True(security.CanUserDo(CTTCommandSecurity.ReqIFImport, 9u));
        // Subtype 8 allows AddRequirements, but the general list does not, so the answer is no.
        Assert.False(security.CanUserDo(CTTCommandSecurity.AddRequirements, 8u));
        // NoRestriction passes even though neither list sets it.
        Assert.True(security.CanUserDo(CTTCommandSecurity.NoRestriction, 7u));
    }

    [Fact]
    public void MissingOrShortListsDeny()
    {
        var security = new CTTSecurityLookup();
        // With no options added, a restricted command is refused.
        Assert.False(security.CanUserDo(CTTCommandSecurity.ReqIFImport));

        // A two-entry list covers only the first two command numbers; ReqIFImport lies past its
        // end and is refused, while AddDefect falls inside it.
        security.AddSecurityOptions(new List<bool> { true, true }, null);
        Assert.True(security.CanUserDo(CTTCommandSecurity.AddDefect));
        Assert.False(security.CanUserDo(CTTCommandSecurity.ReqIFImport));
    }

    [Fact]
    public void FieldSecurityFallsBackToGeneralAndFoldsSubtypes()
    {
        var summary = new CTTCompositeFieldIdentifier(TableID.Requirements, 1);
        var description = new CTTCompositeFieldIdentifier(TableID.Requirements, 2);
        // This field is declared on ReqIFLinkFields, but its restriction below is added under
        // Links; the false expected from the view check on this field shows that the Links entry
        // applies to it.
        var linkNote = new CTTCompositeFieldIdentifier(TableID.ReqIFLinkFields, 5);
        var security = new CTTFieldSecurityLookup();
        security.AddFieldSecurities(new[]
        {
            new CTTJsonFieldSecurity { entityType = TableID.Requirements, fieldID = 1, addRestriction = CTTFieldSecurityRestriction.ReadWrite, editRestriction = CTTFieldSecurityRestriction.ViewOnly },
            new CTTJsonFieldSecurity { entityType = TableID.Requirements, fieldID = 3, addRestriction = CTTFieldSecurityRestriction.ViewOnly, editRestriction = CTTFieldSecurityRestriction.ReadWrite },
            new CTTJsonFieldSecurity { entityType = TableID.Links, fieldID = 5, addRestriction = CTTFieldSecurityRestriction.Hidden, editRestriction = CTTFieldSecurityRestriction.Hidden }
        }, null);
        security.AddFieldSecurities(new[]
        {
            new CTTJsonFieldSecurity { entityType = TableID.Requirements, fieldID = 1, addRestriction = CTTFieldSecurityRestriction.ReadWrite, editRestriction = CTTFieldSecurityRestriction.ReadWrite }
        }, 7u);
        security.AddFieldSecurities(new[]
        {
            new CTTJsonFieldSecurity { entityType = TableID.Requirements, fieldID = 2, addRestriction = CTTFieldSecurityRestriction.ReadWrite, editRestriction = CTTFieldSecurityRestriction.Hidden }
        }, 8u);

        Assert.True(security.CanUserEditField(CTTFieldSecurityMode.Add, summary));
        // Add reads addRestriction and Edit reads editRestriction, which for field 1 are ReadWrite
        // and ViewOnly.
        Assert.False(security.CanUserEditField(CTTFieldSecurityMode.Edit, summary));
        // In these cases ManualEntry is editable only when both restrictions are ReadWrite:
        // subtype 9 falls back to the general ViewOnly edit rule, while subtype 7 has ReadWrite
        // for both.
        Assert.False(security.CanUserEditField(CTTFieldSecurityMode.ManualEntry, summary, 9u));
        Assert.True(security.CanUserEditField(CTTFieldSecurityMode.ManualEntry, summary, 7u));
        // Viewing passes because neither of field 1's restrictions is Hidden.
        Assert.True(security.CanUserViewField(CTTFieldSecurityMode.ManualEntry, summary));
        // The AnySubtype answer is no because the general entry refuses, even though subtype 7
        // allows.
        Assert.False(security.CanUserEditFieldAnySubtype(CTTFieldSecurityMode.ManualEntry, summary));

        Assert.True(security.CanUserEditField(CTTFieldSecurityMode.ManualEntry, description, 7u));
        // Subtype 8 hides field 2 in Edit, and that one subtype is enough to make the AnySubtype
        // view check on the next line fail.
        Assert.False(security.CanUserViewField(CTTFieldSecurityMode.Edit, description, 8u));
        Assert.False(security.CanUserViewFieldAnySubtype(CTTFieldSecurityMode.Edit, description));
        Assert.True(security.CanUserEditFieldAnySubtype(CTTFieldSecurityMode.Add, description));

        var number = new CTTCompositeFieldIdentifier(TableID.Requirements, 3);
        Assert.True(security.CanUserEditField(CTTFieldSecurityMode.Edit, number));
        // Field 3 is ReadWrite for edit but ViewOnly for add, so ManualEntry is refused.
        Assert.False(security.CanUserEditField(CTTFieldSecurityMode.ManualEntry, number));

        Assert.False(security.CanUserViewField(CTTFieldSecurityMode.Add, linkNote));
        // Field 4 has no entry in any list, so it is editable.
        Assert.True(security.CanUserEditFieldAnySubtype(CTTFieldSecurityMode.ManualEntry, new CTTCompositeFieldIdentifier(TableID.Requirements, 4)));
    }
}
