using System;
using IxtaDex.ViewModels;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
    /// <summary>
    /// Contact us: each entry opens what ContactViewModel opens for it (the number, WhatsApp, the web and social pages,
    /// the office on a map); the device's location shows where it is.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactPage : ContentPage
    {
        ContactViewModel Model => (ContactViewModel)BindingContext;

        public ContactPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                await Model.GetLocation();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void MapButton_Clicked(object sender, EventArgs e)
        {
            Model.OpenMapInWeb((string)((Button)sender).CommandParameter);
        }
    }
}
