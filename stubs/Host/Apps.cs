// The apps the Host can start: name -> (API base URL -> new App()). The app's API setting is pointed at the
// local server before the app is created.
extern alias Drarovio;
extern alias IxtaDexApp;
using Xamarin.Forms;

partial class Program
{
    static partial void AddApps(Dictionary<string, Func<string, Application>> apps)
    {
        apps["drarovio"] = url => { Drarovio::IxtaDex.App.Drarovio.Models.AppConstant.ApiBaseUrl = url; return new Drarovio::IxtaDex.App.Drarovio.App(); };
        apps["ixtadex"] = url => { IxtaDexApp::IxtaDex.Helpers.Settings.UrlApi = url; return new IxtaDexApp::IxtaDex.App(); };
    }
}
