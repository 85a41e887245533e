using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
    /// <summary>
    /// The policies the search by plate found (its binding context is the search's
    /// SearchPolicyModel); the three flags tell which custom plate parts the search used.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPolicyResultsPage : ContentPage
    {
        public bool ShowLeftCustomFrame { get; }
        public bool ShowMidCustomFrame { get; }
        public bool ShowRightCustomFrame { get; }

        public SearchPolicyResultsPage(bool showLeftCustomFrame, bool showMidCustomFrame, bool showRightCustomFrame)
        {
            InitializeComponent();
            ShowLeftCustomFrame = showLeftCustomFrame;
            ShowMidCustomFrame = showMidCustomFrame;
            ShowRightCustomFrame = showRightCustomFrame;
        }
    }
}
