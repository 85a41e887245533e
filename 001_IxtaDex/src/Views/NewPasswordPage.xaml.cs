/*
 * Code-behind for the password page. Model sets the BindingContext, the back tap pops the page,
 * and Continue runs the bound RegisterViewModel's SetPassword command.
 */
using IxtaDex.ViewModels;
using IxtaDex.Shared.Entities;
using System;
using Xamarin.Forms;

namespace IxtaDex.Views
{
    public partial class NewPasswordPage : ContentPage
    {
        public RegisterViewModel Model
        {
            set
            {
                BindingContext = value;
            }
        }

        public NewPasswordPage(MobmUser user)
        {
            InitializeComponent();
           
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
           Navigation.PopAsync();
        }

        /// <summary>
        /// The cast assumes Model was given a RegisterViewModel before Continue is pressed.
        /// </summary>
        private void ContinueButton_Clicked(object sender, EventArgs e)
        {
            ((RegisterViewModel)BindingContext).SetPassword.Execute(null);
        }
    }
}
