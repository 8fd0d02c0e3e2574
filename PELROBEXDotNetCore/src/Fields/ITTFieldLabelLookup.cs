/*
 * Supplies display labels. Each of six item kinds (defects, test cases, test runs, requirements,
 * requirement documents and documents) has four read-only string properties with the suffixes LP,
 * LS, UP and US. Four methods return those same four kinds of label for any TableID. A single
 * field's label comes from its field code, and ReplaceFieldLabelsInString maps one string to
 * another.
 */
using PELROBEXDotNetCore.Constants;

namespace PELROBEXDotNetCore.Fields;

public interface ITTFieldLabelLookup
{
    string Defects_LP
    {
        get;
    }
    string Defects_LS
    {
        get;
    }
    string Defects_UP
    {
        get;
    }
    string Defects_US
    {
        get;
    }
    string TestCases_LP
    {
        get;
    }
    string TestCases_LS
    {
        get;
    }
    string TestCases_UP
    {
        get;
    }
    string TestCases_US
    {
        get;
    }
    string TestRuns_LP
    {
        get;
    }
    string TestRuns_LS
    {
        get;
    }
    string TestRuns_UP
    {
        get;
    }
    string TestRuns_US
    {
        get;
    }
    string Requirements_LP
    {
        get;
    }
    string Requirements_LS
    {
        get;
    }
    string Requirements_UP
    {
        get;
    }
    string Requirements_US
    {
        get;
    }
    string RequirementDocuments_LP
    {
        get;
    }
    string RequirementDocuments_LS
    {
        get;
    }
    string RequirementDocuments_UP
    {
        get;
    }
    string RequirementDocuments_US
    {
        get;
    }
    string Documents_LP
    {
        get;
    }
    string Documents_UP
    {
        get;
    }
    string Documents_LS
    {
        get;
    }
    string Documents_US
    {
        get;
    }

    /// <summary>
    /// Unlike the fixed properties above, these take the table as an argument, so a caller can ask
    /// for a kind chosen at run time.
    /// </summary>
    string GetUpperCaseSingular(TableID inTableID);
    string GetUpperCasePlural(TableID inTableID);
    string GetLowerCaseSingular(TableID inTableID);
    string GetLowerCasePlural(TableID inTableID);

    string GetLabel(CTTFieldCode fieldCode);

    string ReplaceFieldLabelsInString(string input);
}
