using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxtaDex.ViewModels;
namespace IxtaDex.Views
{
    public partial class Securitypage : ContentPage
    {
        GeneralViewModel Model
        {
            set
            {
                
            }
        }
        /// <summary>
        /// Builds the XAML layout and binds it to a new view model; the Model setter stores nothing.
        /// </summary>
        public Securitypage()
        {
            InitializeComponent();
            BindingContext = new GeneralViewModel(Navigation, false);
        }
        /// <summary>
        /// Appearing runs only the base behaviour.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
