/*
 * Shows a medical network result screen whose XAML bindings read from a view model supplied by the
 * caller.
 */
using IxtaDex.App.Drarovio.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.General
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicalNetworkResultPage : ContentPage
    {
        public MedicalNetworkResultPage(MedicalNetworkViewModel pVm)
        {
            InitializeComponent();
            // Bindings declared in the page's XAML resolve against this caller-supplied view
            // model.
            BindingContext = pVm;
        }
    }
}
