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

        /// <summary>
        /// A switch has no command: each toggle runs its view model's command, which keeps the choice in the local store.
        /// </summary>
        void RememberMeSwitch_Toggled(object sender, ToggledEventArgs e) => ((GeneralViewModel)BindingContext).RememberMeToggledCommand.Execute(null);

        void FingerPrintSwitch_Toggled(object sender, ToggledEventArgs e) => ((GeneralViewModel)BindingContext).FingerPrintToggledCommand.Execute(null);
    }
}
