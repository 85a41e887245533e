/*
 * Lets the user switch between English and Arabic with two radio buttons. On appearing, the page
 * binds a GeneralViewModel and passes its name to JSONHelper.SaveUserSave. It then checks the
 * button for the stored language: "ar" checks Arabic and any other value checks English. Only
 * after that does it set the loaded flag.
 */
using IxtaDex.Helpers;
using IxtaDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LanguagePage : ContentPage
	{
		GeneralViewModel Model { set { BindingContext = value; } }
		bool pageLoaded;
		bool PageLoaded { set { pageLoaded = value; } }
		public LanguagePage()
		{
			InitializeComponent();
		}
		protected async override void OnAppearing()
		{
			Model = new GeneralViewModel(Navigation, false);
			await JSONHelper.SaveUserSave("LanguagePage");
			var selLang = StorageService.GetCurrentLanguage();
			if (selLang == "ar")
				ArRadioButton.IsChecked = true;
			else
				EngRadioButton.IsChecked = true;
			PageLoaded = true;
			base.OnAppearing();
		}
		async void EngRadioButton_CheckedChanged(object sender, CheckedChangedEventArgs e)
		{
			// A change is acted on only after loading, for a button that becomes checked while it
			// has focus. This keeps the check set in OnAppearing from switching the language. A
			// switch then resets the main page to the initial page.
			if (pageLoaded && e.Value && EngRadioButton.IsFocused)
			{
				await StorageService.ConfigureNewLanguage("en");
                App.Current.MainPage = StorageService.GetIntialPage();
            }
		}

		async void ArRadioButton_CheckedChanged(object sender, CheckedChangedEventArgs e)
		{
			if (pageLoaded && e.Value && ArRadioButton.IsFocused)
			{
				await StorageService.ConfigureNewLanguage("ar");
                App.Current.MainPage = StorageService.GetIntialPage();
            }
		}
	}
}
