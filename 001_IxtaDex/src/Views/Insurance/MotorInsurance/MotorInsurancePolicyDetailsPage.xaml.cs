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
    }
}
