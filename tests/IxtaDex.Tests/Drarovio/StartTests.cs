/*
 * Checks where the app ends up after the splash screen's version check, for a current, a too-old
 * and an outdated-but-allowed version.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void Current_version_goes_from_the_splash_to_login()
    {
        using var run = new DrarovioRun();
        Assert.Equal("LoginPage", run.Screen.Page.GetType().Name);
        Assert.Contains("Get OTP", run.Shown);
    }

    [Fact]
    public void Version_below_the_minimum_alerts_and_does_not_go_on()
    {
        // Both Latest and Min are raised to 4, so the running version falls below the minimum;
        // with leaveDialogsOpen the alert stays and the app must remain on the splash page.
        using var run = new DrarovioRun(server => server.Seed.Versions.Latest = server.Seed.Versions.Min = "4", leaveDialogsOpen: true);
        Assert.Contains(run.Platform.Output, line => line.StartsWith("ALERT"));
        Assert.Equal("SplashScreenPage", run.Screen.Page.GetType().Name);
    }

    [Fact]
    public void Newer_version_available_alerts_then_goes_to_login()
    {
        // Only Latest is raised and Min stays as seeded, so the app warns and still goes on to log
        // in.
        using var run = new DrarovioRun(server => server.Seed.Versions.Latest = "4");
        Assert.Contains(run.Platform.Output, line => line.StartsWith("ALERT Error: A newer version"));
        Assert.Equal("LoginPage", run.Screen.Page.GetType().Name);
    }
}
