/*
 * Builds a page from its compiled XAML and binds it to a new glossary view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using IxtaDex.App.Drarovio.ViewModels;

namespace IxtaDex.App.Drarovio.Views.General
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InsuranceGlossaryPage : ContentPage
    {
        public InsuranceGlossaryPage()
        {
            InitializeComponent();

            // Each page instance creates its own view model, so pages share no glossary state.
            BindingContext = new InsuranceGlossaryViewModel();
        }
    }
}
