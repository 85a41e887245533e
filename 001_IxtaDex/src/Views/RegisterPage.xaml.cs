/*
 * Code-behind for a registration screen bound to a new RegisterViewModel that gets this page's
 * Navigation. Every time the page appears, the Securitycode field is emptied, so a code typed on
 * an earlier visit does not remain.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxtaDex.Models;
using IxtaDex.ViewModels;
namespace IxtaDex.Views
{
    public partial class RegisterPage : ContentPage
    {
        public RegisterPage()
        {
            InitializeComponent();
            BindingContext = new RegisterViewModel(Navigation, true);
        }

        bool PageLoaded { set; get; }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Securitycode.Text = "";
        }
        void backImageButton_Clicked(object sender, System.EventArgs e)
        {
            Navigation.PopAsync();
        }
    }
}
