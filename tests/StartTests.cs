/*
 * Runs the program once, expecting exit code zero and specific log messages from one play session.
 */
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TheStartPlaysItsSessionAndExitsCleanly()
    {
        Assert.Equal(0, Program.Main());
        Assert.True(Logged("== Landed on platform 3"));
        Assert.True(Logged("Changing state from: InGame to: GameOver"));
        // The expected text spans two lines, pairing Continue with the return from GameOver to
        // InGame.
        Assert.True(Logged("== Continue\nChanging state from: GameOver to: InGame"));
        Assert.True(Logged("== Slippy at (0.00, 3.00, -3.00), platform 0"));
        Assert.True(Logged("== Coins: 25"));
    }
}
