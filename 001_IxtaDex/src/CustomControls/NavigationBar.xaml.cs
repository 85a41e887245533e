/*
 * Header layout whose back button awaits the shared navigation's back handling and whose
 * write-only PageName sets the title label.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.CustomControls
{
	public partial class NavigationBar : StackLayout
	{
		public NavigationBar()
		{
			InitializeComponent();
		}

		async void backBtn_Clicked(object sender, EventArgs e)
		{
			await Common.Navigation.HandleBack();
		}

		public string PageName { set => pageNameLabel.Text = value;}
	}
}
