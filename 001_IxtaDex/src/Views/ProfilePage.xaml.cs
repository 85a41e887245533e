/*
 * Code-behind for a profile screen whose Model is whatever the XAML leaves in BindingContext, so
 * the constructor can only load the profile after InitializeComponent has run. The continue button
 * wraps the view model's asynchronous profile update in its busy flag, and the back button pops
 * the page off the navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxtaDex.ViewModels;
using IxtaDex.Models;

using System.Windows.Input;

namespace IxtaDex.Views
{
    public partial class ProfilePage : ContentPage
    {
        /// <summary>
        /// Casts on every read: a BindingContext of another type throws InvalidCastException, and a
        /// null one returns null.
        /// </summary>
        ProfileViewModel Model => (ProfileViewModel)BindingContext;

        public ProfilePage()
        {
            InitializeComponent();
            Model.LoadUserProfile();
        }
        void backBtn_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Tapping the gesture target moves focus to the DOB control.
            DOB.Focus();
        }

        private void ExecuteCountrySelectedCommand(CountryModel countryModel)
        {

        }
        public ICommand CountrySelectedCommand { get; private set; }

        private void OnDOBSelected(object sender, DateChangedEventArgs e)
        {
        }
        private void EditImageTapped(object sender, EventArgs e)
        {
            

        }
        private async void ContinueButton_Clicked(object sender, EventArgs e)
        {
            // IsBusy is raised before the await so bound controls show the busy state for the
            // whole update, and it is cleared only once the update finishes.
            this.Model.IsBusy = true;
            await this.Model.UpdateUserProfile();
            this.Model.IsBusy = false;
        }
    }
}
