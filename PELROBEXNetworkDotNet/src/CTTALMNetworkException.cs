/*
 * Exception types for the network library: a base type for its errors, a request failure that
 * carries a command status, and the error raised when the native library does not initialize.
 */
using PELROBEXDotNetCore;
using System;

namespace PELROBEXNetworkDotNet
{
    public class CTTALMNetworkException : CTTException
    {
        public CTTALMNetworkException(string message) : base(message)
        {
        }

        public CTTALMNetworkException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class CTTALMRequestException : CTTALMNetworkException
    {
        /// <summary>
        /// Stays RPC_CMD_UNDEFINED unless a constructor is given another status.
        /// </summary>
        public CmdStatus ResultStatus { get; set; } = CmdStatus.RPC_CMD_UNDEFINED;

        public CTTALMRequestException(string message, CmdStatus resultStatus = CmdStatus.RPC_CMD_UNDEFINED) : base(message)
        {
            ResultStatus = resultStatus;
        }

        public CTTALMRequestException(string message, Exception innerException, CmdStatus resultStatus = CmdStatus.RPC_CMD_UNDEFINED) : base(message, innerException)
        {
            ResultStatus = resultStatus;
        }
    }

    public class CTTALMNetworkModuleInitizationFailureException : CTTALMNetworkException
    {
        /// <summary>
        /// Thrown by the CTTALMNetworkModule constructor when native Init returns false.
        /// </summary>
        public CTTALMNetworkModuleInitizationFailureException() : base("Failed to initialize the PELROBEX Network library.")
        {
        }
    }
}
