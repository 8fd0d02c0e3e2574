/*
 * Holds the errors list that forms the JSON body of error responses. The message and single-error
 * constructors chain down to the IEnumerable constructor, which appends to the list the property
 * initializer already created; the parameterless constructor leaves it empty.
 */
using PELROBEXDotNetCore;
using System.Collections.Generic;

namespace ReqIFExchange.Controllers.Results
{
    public class CTTServiceErrorList
    {
        public CTTServiceErrorList()
        {
        }

        public CTTServiceErrorList(string clientMessage = null, string serverMessage = null, CmdStatus? cmdStat = null)
            : this(new CTTServiceError(clientMessage, serverMessage, cmdStat))
        {
        }

        public CTTServiceErrorList(CTTServiceError error)
            : this(new List<CTTServiceError> { error })
        {
        }

        public CTTServiceErrorList(IEnumerable<CTTServiceError> errors)
        {
            // List.AddRange throws ArgumentNullException when errors is null.
            this.errors.AddRange(errors);
        }

        public void Add(CTTServiceError error)
        {
            errors.Add(error);
        }

        public List<CTTServiceError> errors { get; set; } = new List<CTTServiceError>();
    }
}
