using Headless;
using Xamarin.Forms;
using Xunit;

// The Host's platform and screen stand-ins, as the app tests use them, on a page built here.
public class PlatformTests
{
    [Fact]
    public void Screen_types_taps_answers_dialogs_and_goes_back()
    {
        var platform = HeadlessPlatform.Init();
        var entry = new Entry { Placeholder = "QID", MaxLength = 11 };
        var button = new Button { Text = "Next" };
        var first = new ContentPage { Title = "First", Content = new StackLayout { Children = { entry, button } } };
        button.Clicked += async (_, _) =>
        {
            if (await first.DisplayAlert("Go on", "With " + entry.Text + "?", "Yes", "No"))
                await first.Navigation.PushAsync(new ContentPage { Title = "Second", Content = new Label { Text = "Hello" } });
        };
        var app = new Application { MainPage = new NavigationPage(first) };
        var screen = new Screen(platform, app);
        platform.Start(app);

        screen.Type("QID", "123456789012");
        platform.NextAnswer = "no";
        screen.Tap("Next");
        platform.Settle(quietMs: 50);
        Assert.Equal("First", screen.Page.Title);
        screen.Tap("Next");
        platform.Settle(quietMs: 50);
        Assert.Equal(new[] { "ALERT Go on: With 12345678901? [Yes/No] -> No", "ALERT Go on: With 12345678901? [Yes/No] -> Yes" }, platform.Output);
        Assert.Equal("Hello", Assert.Single(screen.Lines()).Text);
        screen.Back();
        platform.Settle(quietMs: 50);
        Assert.Same(first, screen.Page);
    }
}
