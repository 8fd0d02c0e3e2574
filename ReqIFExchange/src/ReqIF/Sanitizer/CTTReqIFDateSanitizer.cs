/*
 * Rewrites quoted date-times that use a space instead of 'T' into XML dateTime form in the file
 * text, logging each replacement as an auto-corrected error; for example "2021-03-04 05:06:07.8"
 * becomes "2021-03-04T05:06:07.8Z".
 */
using System.Text.RegularExpressions;
using ReqIFExchange.ReqIF.Import;

namespace ReqIFExchange.ReqIF.Sanitizer;

public class CTTReqIFDateSanitizer : ITTReqIFSanitizer
{
    /// <summary>
    /// Group 1 is the date part and group 2 the time with optional fractional seconds; each digit
    /// run in the date may be empty.
    /// </summary>
    private const string InvalidDatePattern = @"""(\d*-\d*-\d*) (\d\d:\d\d:[0-9\.]*)""";

    private readonly CTTReqIFImportLog importLog;

    public CTTReqIFDateSanitizer(CTTReqIFImportLog importLog)
    {
        this.importLog = importLog;
    }

    public void Sanitize(string filePath, ref string fileContents)
    {
        fileContents = Regex.Replace(fileContents, InvalidDatePattern,
            m =>
            {
                var retVal = $"\"{m.Groups?[1]}T{m.Groups?[2]}Z\"";
                importLog.AddError($"Found improperly formatted XML date [{m.Value}] at position {m.Index} in the ReqIF file. Replacing it with [{retVal}]", MessageSource.ReqIfFile, MessageResolution.AutoCorrected);

                return retVal;
            }
        );
    }
}
