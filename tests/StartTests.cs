/*
 * Checks that a fresh save, after thirty waits, shows the title buttons, logo and version text,
 * with the studio logo and loading screens gone.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void TheTitleOpensAfterTheLogoAndTheLoadingScreen()
    {
        HostRun run = HostRun.Play(HostRun.NewSave(), "wait 30", "show");
        Assert.True(run.Ended);
        Assert.True(run.Clean, run.Log);
        string screen = run.LastShow;
        foreach (string name in new[] { "BtnStartGame", "BtnLoadGame", "BtnSetting", "BtnAbout", "BtnAchievement", "BtnQuitGame", "Logo" })
        {
            // The spaces around the name match it whole, so Logo is not met by UIStudioLogo.
            Assert.Contains("  " + name + " ", screen);
        }
        Assert.Contains("Version \"Ver：0.1.0.0\"", screen);
        Assert.DoesNotContain("UIStudioLogo", screen);
        Assert.DoesNotContain("UILoading", screen);
    }
}
