extern alias IxtaDexApp;
using Xunit;
using static IxtaDexRun;
using Settings = IxtaDexApp::IxtaDex.Helpers.Settings;

public class IxtaDexStartTests
{
    [Fact]
    public void I1_first_use_shows_the_walkthrough_and_skip_leads_to_login()
    {
        using var run = new IxtaDexRun();
        Assert.Equal("SliderPage", run.Screen.Page.GetType().Name);
        run.Tap("Skip");
        Assert.Equal("LoginPage", run.Screen.Page.GetType().Name);
    }

    [Fact]
    public void I1_known_user_gets_the_OTP_check()
    {
        using var run = new IxtaDexRun(LoggedInBefore);
        Assert.Equal("NewPinPage", run.Screen.Page.GetType().Name);
    }

    [Fact]
    public void I1_user_not_logged_in_after_the_introduction_gets_the_login_page()
    {
        using var run = new IxtaDexRun(IntroductionDone);
        Assert.Equal("LoginPage", run.Screen.Page.GetType().Name);
    }

    [Fact]
    public void I1_walkthrough_comes_first_even_for_a_logged_in_user_who_never_finished_it()
    {
        using var run = new IxtaDexRun(() => { Settings.UserLoggedYn = true; Settings.UserPhoneNumber = "96550000001"; });
        Assert.Equal("SliderPage", run.Screen.Page.GetType().Name);
    }
}
