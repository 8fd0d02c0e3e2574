/*
 * Checks that the label lookup, built from a code-to-label dictionary, puts labels into text in
 * place of tokens and answers label queries, falling back where a code has no entry.
 */
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Fields;
using Xunit;

namespace ReqIFExchange.Tests.Core;

public class CTTFieldLabelLookupTests
{
    private static readonly CTTFieldLabelLookup Labels = new CTTFieldLabelLookup(new Dictionary<string, string>
    {
        { "RQUS", "Story" },
        { "RQLS", "story" },
        { "RDLP", "specs" },
        { "DCUS", "Specification" },
        { "RQSUM", "Title" }
    });

    [Fact]
    public void ReplacesKnownTokensAndLeavesOthers()
    {
        // Only %CODE_L% tokens whose code is in the dictionary are replaced; %XXUS_L% has no entry
        // and %RQUS% lacks the _L suffix, so both stay as written.
        Assert.Equal("Specification Mappings to specs, Story and %XXUS_L% %RQUS%",
            Labels.ReplaceFieldLabelsInString("%DCUS_L% Mappings to %RDLP_L%, %RQUS_L% and %XXUS_L% %RQUS%"));
        Assert.Null(Labels.ReplaceFieldLabelsInString(null));
    }

    [Fact]
    public void LabelsComeFromTheCodesWithFallbacks()
    {
        Assert.Equal("Story", Labels.Requirements_US);
        Assert.Equal("specs", Labels.RequirementDocuments_LP);
        Assert.Equal("Title", Labels.GetLabel("RQSUM"));
        // RQDSC has no entry, so the code itself comes back as the label.
        Assert.Equal("RQDSC", Labels.GetLabel("RQDSC"));
        Assert.Equal("story", Labels.GetLowerCaseSingular(TableID.Requirements));
        Assert.Equal("specs", Labels.GetLowerCasePlural(TableID.RequirementDocuments));
        // The Links table has no entry in the dictionary, yet fixed wording still comes back for
        // its singular and plural forms.
        Assert.Equal("link", Labels.GetLowerCaseSingular(TableID.Links));
        Assert.Equal("Links", Labels.GetUpperCasePlural(TableID.Links));
    }
}
