using System;
using System.Linq;
using IxtaDex.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
    /// <summary>
    /// The vehicle's nationality, chosen over the vehicle form: the popup works on the form's
    /// view model, whose nationality command runs once one is chosen.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterVehicle2 : PopupPage
    {
        public EnterVehicle2()
        {
            InitializeComponent();
            BindingContext = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault()?.BindingContext as VehicleViewModel;
            // after the form's current nationality is shown as selected, so that only a pick closes the popup
            nationalityList.SelectionChanged += Nationality_SelectionChanged;
        }

        async void Nationality_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.CurrentSelection.FirstOrDefault() == null)
                return;

            await PopupNavigation.Instance.PopAsync();
            (BindingContext as VehicleViewModel)?.NationalitySelectedCommand.Execute(e.CurrentSelection.First());
        }

        async void CancelButton_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
