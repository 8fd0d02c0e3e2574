using System.Text.RegularExpressions;

namespace PELROBEXDotNetCore.Fields;

/// <summary>
/// The server's labels, keyed by label code and by field code. A label code is a two-letter item
/// kind (DF, TC, TR, RQ, RD, DC) plus a form: LP, LS, UP, US (lower or upper case, plural or
/// singular), e.g. "RQUS". A code without a label is shown as itself.
/// </summary>
public class CTTFieldLabelLookup : ITTFieldLabelLookup
{
    private static readonly Regex LabelToken = new Regex("%([A-Za-z0-9]+)_L%");
    private readonly IDictionary<string, string> labels;

    public CTTFieldLabelLookup(IDictionary<string, string> labels)
    {
        this.labels = labels;
    }

    public string Defects_LP => GetLabel("DFLP");
    public string Defects_LS => GetLabel("DFLS");
    public string Defects_UP => GetLabel("DFUP");
    public string Defects_US => GetLabel("DFUS");
    public string TestCases_LP => GetLabel("TCLP");
    public string TestCases_LS => GetLabel("TCLS");
    public string TestCases_UP => GetLabel("TCUP");
    public string TestCases_US => GetLabel("TCUS");
    public string TestRuns_LP => GetLabel("TRLP");
    public string TestRuns_LS => GetLabel("TRLS");
    public string TestRuns_UP => GetLabel("TRUP");
    public string TestRuns_US => GetLabel("TRUS");
    public string Requirements_LP => GetLabel("RQLP");
    public string Requirements_LS => GetLabel("RQLS");
    public string Requirements_UP => GetLabel("RQUP");
    public string Requirements_US => GetLabel("RQUS");
    public string RequirementDocuments_LP => GetLabel("RDLP");
    public string RequirementDocuments_LS => GetLabel("RDLS");
    public string RequirementDocuments_UP => GetLabel("RDUP");
    public string RequirementDocuments_US => GetLabel("RDUS");
    public string Documents_LP => GetLabel("DCLP");
    public string Documents_UP => GetLabel("DCUP");
    public string Documents_LS => GetLabel("DCLS");
    public string Documents_US => GetLabel("DCUS");

    public string GetUpperCaseSingular(TableID inTableID) => GetTableLabel(inTableID, "US", "Link");
    public string GetUpperCasePlural(TableID inTableID) => GetTableLabel(inTableID, "UP", "Links");
    public string GetLowerCaseSingular(TableID inTableID) => GetTableLabel(inTableID, "LS", "link");
    public string GetLowerCasePlural(TableID inTableID) => GetTableLabel(inTableID, "LP", "links");

    public string GetLabel(CTTFieldCode fieldCode)
    {
        string code = fieldCode;
        return code != null && labels.TryGetValue(code, out var label) ? label : code;
    }

    /// <summary>
    /// Each "%KEY_L%" whose key has a label becomes that label; other tokens stay as they are.
    /// </summary>
    public string ReplaceFieldLabelsInString(string input)
    {
        return input == null ? null : LabelToken.Replace(input, match => labels.TryGetValue(match.Groups[1].Value, out var label) ? label : match.Value);
    }

    /// <summary>
    /// Links have no labels of their own and get the English words; other unlabelled tables get
    /// their name.
    /// </summary>
    private string GetTableLabel(TableID tableID, string form, string linkLabel)
    {
        string kind = tableID switch
        {
            TableID.Defects => "DF",
            TableID.TestCases => "TC",
            TableID.TestRuns => "TR",
            TableID.Requirements => "RQ",
            TableID.RequirementDocuments => "RD",
            _ => null
        };
        if (kind != null)
        {
            return GetLabel(kind + form);
        }
        return tableID == TableID.Links ? linkLabel : tableID.ToString();
    }
}
