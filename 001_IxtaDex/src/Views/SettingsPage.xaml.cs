/*
 * Code-behind for a settings screen that binds to a new GeneralViewModel and keeps it in Model.
 * The view model is created with this page's Navigation and false. Its buttons push the profile
 * and rating pages onto the navigation stack or pop back, and each push builds a fresh page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxtaDex.ViewModels;

namespace IxtaDex.Views
{
    public partial class SettingsPage : ContentPage
    {
        GeneralViewModel Model { set; get; }
        bool PageLoaded { set; get; }

        /// <summary>
        /// Builds the layout and binds it to a new Model; PageLoaded is never assigned here.
        /// </summary>
        public SettingsPage()
        {
            InitializeComponent();
            BindingContext = Model = new GeneralViewModel(Navigation, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        void backImageButton_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void EditImageTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// A new ProfilePage calls LoadUserProfile in its own constructor, so every visit runs that
        /// load again.
        /// </summary>
        void EditProfileButton_Clicked(object sender, EventArgs e) => Navigation.PushAsync(new ProfilePage());

        void FeedbackButton_Clicked(object sender, EventArgs e) => Navigation.PushAsync(new RatingPage());
    }
}
