/*
 * Ties the native library's lifetime to an object: constructing it runs native Init and throws if
 * that fails, and Dispose or the finalizer runs native Cleanup.
 */
using System;
using PELROBEXNetworkDotNet.Internal;

namespace PELROBEXNetworkDotNet
{
    public class CTTALMNetworkModule : IDisposable
    {
        private bool disposedValue;

        public CTTALMNetworkModule()
        {
            if (PELROBEXNetworkAPI.Init() == false)
                throw new CTTALMNetworkModuleInitizationFailureException();
        }

        public uint Version => PELROBEXNetworkAPI.Version;

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes Cleanup run at most once per instance, whichever of Dispose or the
            // finalizer gets here first.
            if (!disposedValue)
            {
                PELROBEXNetworkAPI.Cleanup();

                disposedValue = true;
            }
        }

        ~CTTALMNetworkModule()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
