/*
 * One run follows first use, a logout and two restarts, checking which page the app opens after
 * each step.
 */
using Xunit;
using static IxtaDexRun;

public class IxtaDexStartTests
{
    [Fact]
    public void First_use_shows_the_walkthrough_a_known_user_gets_the_otp_check_and_a_logged_out_one_the_login_page()
    {
        using var run = new IxtaDexRun(server => AddUser(server));
        Assert.Equal("SliderPage", run.Screen.Page.GetType().Name);
        run.Tap("Skip");
        Assert.Equal("LoginPage", run.Screen.Page.GetType().Name);

        run.LogIn(Password);
        run.LogOut();
        run.Restart();
        Assert.Equal("LoginPage", run.Screen.Page.GetType().Name);

        run.LogIn(Password);
        // Restarting while still logged in opens the new PIN page, not the login page.
        run.Restart();
        Assert.Equal("NewPinPage", run.Screen.Page.GetType().Name);
    }
}
