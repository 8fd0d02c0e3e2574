/*
 * Wraps any non-network exception raised while PELROBEXNetworkAPI sends a request, under a fixed
 * message.
 */
using System;

namespace PELROBEXNetworkDotNet.Internal
{
    public class CTTRequestFailedException : CTTALMNetworkException
    {
        public CTTRequestFailedException(Exception innerException) : base("Unable to send request to Perforce PELROBEX.", innerException)
        {
        }
    }
}
