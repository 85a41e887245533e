/*
 * Xamarin.Forms page for a motor transaction step that binds to a supplied TransMotorViewModel and
 * keeps the chassis number entry to letters, digits and spaces by undoing any edit that adds
 * another character.
 */
using System.Text.RegularExpressions;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.PartialViews;
using IxtaDex.App.Drarovio.ViewModels;
using Plugin.Media.Abstractions;
using IxtaDex.Shared.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MotorStep4Page : ContentPage
    {
        MediaFile _mediaFile;

        public MotorStep4Page()
        {
            InitializeComponent();
        }

        public MotorStep4Page(TransMotorViewModel viewModel)
        {
            InitializeComponent();

            // Bindings in the XAML resolve against this view model.
            this.BindingContext = viewModel;
        }

        private void ChassisNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(!string.IsNullOrEmpty(e.NewTextValue))
            {
                string strRegex = @"^[a-zA-Z0-9 ]*$";
                Regex re = new Regex(strRegex);
                // An invalid edit reverts to the previous text, so typing "AB-" leaves "AB".
                // Setting Text raises this handler again, and the restored value passes the check.
                if(!re.IsMatch(e.NewTextValue))
                    ChassisNumber.Text = e.OldTextValue;
            }
        }
    }
}
