/*
 * Builds the side-menu page for a signed-in user. It fills the header with the session's name and
 * email and binds a fixed menu list through a nested view model. Taps are handled by replacing the
 * application's root page, and logout first clears the session fields.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.ComponentModel;
using Abs.Custom;
using System.Collections.ObjectModel;
using IxtaDex.Helpers;

namespace IxtaDex.App.Drarovio.Views.Account
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoggedinMasterMaster : ContentPage
	{
		public ListView ListView;

		public LoggedinMasterMaster()
		{
			InitializeComponent();

			BindingContext = new LoggedinMasterMasterViewModel();
			lblUsrName.Text = Session.UserName;
			lblUsrEmail.Text = Session.EmailAddress;
		}

		void Menu_Tapped(object sender, EventArgs e)
		{
			// The tap's parameter is turned into a string. A null parameter becomes empty, which
			// falls to the default case and does nothing.
			var menuSelected = Convert.ToString(((TappedEventArgs)e).Parameter);

			switch (menuSelected)
			{
				case "HOME":
					// A HOME tap with no stored user id goes to the login page instead of the
					// logged-in master page.
					if (string.IsNullOrEmpty(Session.UserId))
					{
						Application.Current.MainPage = new NavigationPage(new LoginPage());
					}
					else
					{
						Application.Current.MainPage = new NavigationPage(new LoggedinMaster());
					}
					break;
				case "PROFILE":
					Application.Current.MainPage = new NavigationPage(new ProfilePage());
					break;
				case "LOGOUT":
					// All four session fields are emptied before the page swap, so no trace of the
					// previous user stays in the session.
					Session.UserId = string.Empty;
					Session.UserName = string.Empty;
					Session.EmailAddress = string.Empty;
					Session.MobileNo = string.Empty;

					Application.Current.MainPage = new NavigationPage(new LoginPage());
					break;
				default:
					break;
			}


		}

		class LoggedinMasterMasterViewModel : INotifyPropertyChanged
		{
			public ObservableCollection<Abs.Custom.MasterMenuItem> MenuItems { get; set; }

			public LoggedinMasterMasterViewModel()
			{
				// Ids skip 1. Share and Logout leave TargetType unset, so any code that opens an
				// item's TargetType must handle null.
				MenuItems = new ObservableCollection<MasterMenuItem>(new[]
				{
					new MasterMenuItem { Id = 0, Title = "Home", TargetType=typeof(DashboardPage), Icon="sidemenu_icon_home.png"}
					, new MasterMenuItem { Id = 2, Title = "Profile", TargetType=typeof(ProfilePage), Icon="sidemenu_icon_usr_profile.png"}
					, new MasterMenuItem { Id = 3, Title = "Share", Icon="sidemenu_icon_share.png"}
					, new MasterMenuItem { Id = 4, Title = "Logout", Icon="sidemenu_icon_logout.png"}

				});
			}

			public ICommand onMenuClick { get; protected set; }


			#region INotifyPropertyChanged Implementation
			public event PropertyChangedEventHandler PropertyChanged;
			void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]string propertyName = "")
			{
				// Returns when no handler is subscribed, so raising the event never throws.
				if (PropertyChanged == null)
					return;

				PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}
			#endregion
		}

	}
}
