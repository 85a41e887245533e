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
        /// Only builds the XAML layout; the Model setter stores nothing.
        /// </summary>
        public Securitypage()
        {
            InitializeComponent();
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
