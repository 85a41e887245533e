/*
 * Sign-in page, plus a trigger action for its password-visibility button. On each appearance the
 * page passes its name to JSONHelper.SaveUserSave and builds a LoginViewModel around the password
 * entry. It preselects the country and mobile number passed in, binds the model, and fills the
 * username and password from saved login details. The forgot-password tap needs an insurance host
 * before it navigates. The language button opens a selection popup.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxtaDex.Helpers;
using System.Linq;
using IxtaDex.ViewModels;
using IxtaDex.PopUps;
using IxtaDex.Shared.Entities;
using System.Collections.Generic;
using IxtaDex.CustomControls;

namespace IxtaDex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginPage : ContentPage
	{
		LoginViewModel Model { set { BindingContext = value; } }

		/// <summary>
		/// These stay null when the parameterless constructor is used.
		/// </summary>
		readonly string countryCode, mobileNo;

		public LoginPage()
		{
			InitializeComponent();   

        }

		/// <summary>
		/// The login page after sign-up: the new user's country code and mobile number filled in.
		/// </summary>
		public LoginPage(string countryCode, string mobileNo, string email) : this()
		{
			this.countryCode = countryCode;
			this.mobileNo = mobileNo;
		}

		async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
		{
            // Both reads take the first CHCEntities entry. A null or empty host shows a
            // waiting-for-data alert instead of navigating.
            if (!string.IsNullOrEmpty(App.CHCEntities.Select(obj => obj.InsuranceHost).First()))
            {
                ((LoginViewModel)BindingContext).InsuranceHost = App.CHCEntities.Select(obj => obj.InsuranceHost).First();                
                await Navigation.PushAsync(new ForgotPasswordByMobile());
            }
            else
                await this.DisplayAlert(LocalizationResourceManager.GeneralResources["App.Title"], LocalizationResourceManager.HomePageViewModelResources["WaitingForDataLoad.Text"], LocalizationResourceManager.GeneralResources["Ok.Text"]);
        }

		async void langChangeButton_Clicked(object sender, EventArgs e)
		{
			var currentPage = App.Current.MainPage as NavigationPage ?? App.Current.MainPage.Navigation.NavigationStack.FirstOrDefault() as NavigationPage;
			await currentPage.PushPopupAsync(new LanguageSelectionPopup(this));
		}
		protected async override void OnAppearing()
		{
			await JSONHelper.SaveUserSave("LoginPage");
			var model = new LoginViewModel(this.Navigation, passwordEntry);
			// The country command runs only when App.listAllCountryModel has an entry whose Code
			// equals countryCode.
			if (App.listAllCountryModel.FirstOrDefault(country => country.Code == countryCode) is { } selected)
				model.CountryCodeSelectedCommand.Execute(selected);
			model.MobileNo = mobileNo;
			Model = model;
			// Details are read under the current entity name followed by the saved-login key. Only
			// the first entry is used, and a null or empty list leaves both fields as they are.
			List<UsrLogInDetails> LoginDetails = SimpleObjectStorageService.GetObjectStorageService<List<UsrLogInDetails>>(App.CurrentEntityInformation.EntityName + SimpleObjectStorageService.Keys.SAVEDLOGINDETAILS);
			if(LoginDetails !=null && LoginDetails.Count > 0)
			{
				loginUserNameLabel.Text = LoginDetails[0].BEN_VALUE;
                passwordEntry.Text = LoginDetails[0].PASSWORD;
            }
            base.OnAppearing();
		}

        /// <summary>
        /// The new model is built from Navigation alone. It does not get the password entry, the
        /// preselected country or the mobile number that OnAppearing gave the previous model.
        /// </summary>
        private void OnLanguageChanged(LanguageSelectionPopup sender) => this.Model = new LoginViewModel(Navigation);
    }

	/// <summary>
	/// Toggles masking on the PasswordEntry that is the pressed ImageButton's grandparent and swaps
	/// the icon. While the text is masked the button shows ShowIcon, and while it is visible it
	/// shows HideIcon.
	/// </summary>
	public class ShowPasswordTriggerAction : Xamarin.Forms.TriggerAction<Xamarin.Forms.ImageButton>, System.ComponentModel.INotifyPropertyChanged
	{
		string showIcon;
		string hideIcon;
		bool hidePassword;

		public string ShowIcon { set { showIcon = value; } }
		public string HideIcon { set { hideIcon = value; } }
		public bool HidePassword { set { hidePassword = value; } }

		protected override void Invoke(ImageButton sender)
		{
			switch (sender.Parent.Parent)
			{
				case PasswordEntry entry:
					entry.IsPassword = !entry.IsPassword;
					sender.Source = entry.IsPassword ? showIcon : hideIcon;
					break;
				default:
					// Any grandparent other than a PasswordEntry throws ArgumentException.
					throw new ArgumentException($"Unsupported {sender.Parent.Parent} type");
			}

		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
	}
}
