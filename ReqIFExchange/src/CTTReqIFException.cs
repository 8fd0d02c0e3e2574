/*
 * Defines the exception types for ReqIF failures. One is a general type built on CTTException. The
 * other is an import-abort variant that also carries a MessageResolution, which defaults to
 * NoChange, and a MessageSource naming where the error came from.
 */
using PELROBEXDotNetCore;
using System;
using ReqIFExchange.ReqIF.Import;

namespace ReqIFExchange
{
    public class CTTReqIFException : CTTException
    {
        public CTTReqIFException(string message) : base(message)
        {
        }

        public CTTReqIFException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class CTTReqIFImportAbortException : CTTReqIFException
    {
        public MessageResolution Resolution { get; set; } = MessageResolution.NoChange;

        public CTTReqIFImportAbortException(string message) : base(message)
        {
        }

        public CTTReqIFImportAbortException(string message, Exception innerException) : base(message, innerException)
        {
        }
        
        public MessageSource ErrorSource { get; set; }
    }
}
