/*
 * Builds the tell-a-friend page from its compiled XAML and binds it to a new TellAFriendViewModel
 * that its controls read from.
 */
namespace IxtaDex.App.Drarovio.Views.General
{
    using IxtaDex.App.Drarovio.Helpers;
    using IxtaDex.App.Drarovio.ViewModels;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Page for tell a friend
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TellAFriendPage : ContentPage
    {
        #region CLASS VARIABLE DECLARATION

        private TellAFriendViewModel objTellAFriendViewModel;

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// initialize tell a friend page
        /// </summary>
        public TellAFriendPage()
        {
            // Creates the controls declared in the XAML, so they exist before the binding context
            // is set.
            InitializeComponent();
            // Each page instance gets its own view model, which child elements inherit as their
            // binding context.
            this.BindingContext = new TellAFriendViewModel();
        }

        #endregion
    }
}
