/*
 * Forced-update screen whose buttons both end the process with Environment.Exit(0). The update
 * button first opens the store page for the running platform.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxtaDex.ViewModels;

namespace IxtaDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateAppPage : ContentPage
    {
        UpdateAppViewModel Model { set; get; }

        public UpdateAppPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only Android and iOS get a store link, so on any other platform nothing opens before the
        /// exit.
        /// </summary>
        void Chosedevice()
        {
            if (Device.RuntimePlatform == Device.Android)
                Device.OpenUri(new Uri("https://play.google.com/store/apps/details?id=com.example.mobileapp"));
            else if (Device.RuntimePlatform == Device.iOS)
                Device.OpenUri(new Uri("https://itunes.apple.com/us/app/google-maps-transit-food/id585027354?mt=8"));

        }

        void UpdateButton_Clicked(object sender, System.EventArgs e)
        {
            // The store link is handed to the system before Exit is called, since nothing on this
            // page runs after the process ends.
            Chosedevice();
            System.Environment.Exit(0);


        }

        void ExitButton_Clicked(object sender, System.EventArgs e)
        {
            System.Environment.Exit(0);
        }
    }


}
