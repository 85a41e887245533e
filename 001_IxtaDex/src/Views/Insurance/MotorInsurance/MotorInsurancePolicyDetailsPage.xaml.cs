using System;
using IxtaDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views.Insurance.MotorInsurance
{
    /// <summary>
    /// One motor policy of the policy list; the list hands the policy to the page's view model.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MotorInsurancePolicyDetailsPage : ContentPage
    {
        public MotorInsurancePolicyDetailsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// An issued policy's certificate (its policy number is the number the certificate page asks for).
        /// </summary>
        async void Certificate_Clicked(object sender, EventArgs e)
        {
            if (long.TryParse(((MotorInsurancePolicyDetailsViewModel)BindingContext).Policy?.PolicyNo, out long number))
                await Navigation.PushAsync(new PolicyCertificatePage(number));
        }
    }
}
