/*
 * Checks that an instance holds a named lock: a second holder of the same name times out until the
 * first is disposed, while a different name is unaffected.
 */
using PELROBEXDotNetCore.Helpers;
using Xunit;

namespace ReqIFExchange.Tests.Core;

public class CTTSingleSystemInstanceTests
{
    [Fact]
    public void SecondHolderTimesOutUntilTheFirstIsDisposed()
    {
        // A fresh GUID gives each run its own lock name.
        var name = "CTTSingleSystemInstanceTests-" + Guid.NewGuid().ToString("N");
        var first = new CTTSingleSystemInstance(100, name);

        Assert.Throws<TimeoutException>(() => new CTTSingleSystemInstance(200, name));
        using (new CTTSingleSystemInstance(100, name + "-other"))
        {
        }

        first.Dispose();
        using (new CTTSingleSystemInstance(100, name))
        {
        }
    }
}
