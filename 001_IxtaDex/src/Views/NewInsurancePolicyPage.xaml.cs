/*
 * Code-behind for a policy entry page. It binds a PolicyViewModel built for the given policy uid
 * and loads the page details once, on first appearance. It also manages four date/time pickers:
 * tapping a start or end date or time shows only that picker and focuses it. Those taps set
 * FocusLock, which then stops the owner and driver date-of-birth taps from moving focus.
 */
using IxtaDex.Helpers;
using IxtaDex.Shared;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Helpers;
using IxtaDex.ViewModels;
using IxtaDex.Views;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
    public partial class NewInsurancePolicyPage : ContentPage
    {
        public NewInsurancePolicyPage(long polUid)
        {
            InitializeComponent();
            // The view model receives the page's own name as well as polUid. OnAppearing casts
            // BindingContext back to PolicyViewModel, so it must stay this type.
            BindingContext = new PolicyViewModel(nameof(NewInsurancePolicyPage), polUid);
        }

        /// <summary>
        /// Each of the four picker tap handlers sets this to true. While it is true, the
        /// date-of-birth tap handlers skip their Focus call.
        /// </summary>
        bool FocusLock = false;

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            var model = (PolicyViewModel)BindingContext;
            // PageLoaded stops the details from reloading every time the page reappears. It takes
            // the load's result, so a load that returns false is tried again on the next
            // appearance.
            if (!model.PageLoaded)
                model.PageLoaded = await model.LoadPageDetailsAsync();
        }

        private void StartTimeTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Only one of the four pickers is visible at a time. The other three are hidden before
            // Focus, so the picker that opens belongs to the tapped field.
            startTimePicker.IsVisible = true;
            startDatePicker.IsVisible = false;
            endTimePicker.IsVisible = false;
            endDatePicker.IsVisible = false;

            startTimePicker.Focus();
            FocusLock = true;
        }

        private void StartDateTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            startTimePicker.IsVisible = false;
            startDatePicker.IsVisible = true;
            endTimePicker.IsVisible = false;
            endDatePicker.IsVisible = false;

            startDatePicker.Focus();
            FocusLock = true;
        }

        private void EndDateTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            startTimePicker.IsVisible = false;
            startDatePicker.IsVisible = false;
            endTimePicker.IsVisible = false;
            endDatePicker.IsVisible = true;

            endDatePicker.Focus();
            FocusLock = true;
        }

        private void EndTimeTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            startTimePicker.IsVisible = false;
            startDatePicker.IsVisible = false;
            endTimePicker.IsVisible = true;
            endDatePicker.IsVisible = false;

            endTimePicker.Focus();
            FocusLock = true;
        }

        private void startTimePicker_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        private void startDatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
        }

        private void VehDrvDobTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Once a picker tap has set FocusLock, tapping this field no longer gives the
            // date-of-birth entry focus.
            if (!FocusLock)
                vehDrvDob.Focus();
        }

        private void VehOwnerDobTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (!FocusLock)
                vehOwnerDob.Focus();
        }
    }
}
