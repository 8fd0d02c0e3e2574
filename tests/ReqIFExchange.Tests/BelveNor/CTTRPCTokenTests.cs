/*
 * Checks that a CTTRPCToken, converted implicitly from a string, yields the project UUID, project
 * name and expiry from the server's session token, converts back to the same text, and refuses
 * malformed text with InvalidCastException.
 */
using BelveNor.Utility;
using Xunit;

namespace ReqIFExchange.Tests.BelveNor;

public class CTTRPCTokenTests : IClassFixture<StandInServer>
{
    readonly StandInServer server;

    public CTTRPCTokenTests(StandInServer server)
    {
        this.server = server;
    }

    [Fact]
    public void Token_gives_project_and_expiry()
    {
        CTTRPCToken token = server.Token;
        // A fixed token that the test expects to report as expired.
        CTTRPCToken expired = "eyJhbGciOiJub25lIn0.eyJwcm9qZWN0VVVJRCI6IngiLCJleHAiOjE3MDAwMDAwMDB9.c2ln";

        Assert.Equal("5b0c3f2e-8d41-4c6a-9e27-1f3a7d9b6c05", token.GetProjectUUID());
        Assert.Equal("ReqIF Sample Project", token.GetProjectName());
        Assert.False(token.IsTokenExpired());
        Assert.Equal(server.Token, (string)token);
        Assert.True(expired.IsTokenExpired());
    }

    [Theory]
    [InlineData("not-a-token")]
    [InlineData("eyJhbGciOiJub25lIn0.bm90IGpzb24.c2ln")]
    [InlineData("eyJhbGciOiJub25lIn0.eyJwcm9qZWN0VVVJRCI6IngiLCJwcm9qZWN0TmFtZSI6InkifQ.c2ln")]
    public void Malformed_token_is_refused(string text)
    {
        // The explicit cast is expected to refuse each of these texts with InvalidCastException
        // rather than produce a token.
        Assert.Throws<InvalidCastException>(() => (CTTRPCToken)text);
    }
}
