/*
 * Shows the FAQ list. Each time the page appears it passes its name to JSONHelper.SaveUserSave,
 * binds a new GeneralViewModel and awaits its LoadFaqList.
 */
using IxtaDex.Helpers;
using IxtaDex.ViewModels;
using IxtaDex.Views;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;




namespace IxtaDex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FAQPage : ContentPage
	{
		GeneralViewModel Model { set { BindingContext = value; } }
		public FAQPage()
		{
			InitializeComponent();

		}
		protected async override void OnAppearing()
		{
			await JSONHelper.SaveUserSave("FAQPage");
			Model = new GeneralViewModel(Navigation, false);
			await ((GeneralViewModel)BindingContext).LoadFaqList();
			base.OnAppearing();
		}
		private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			// The answer is taken to be the second child of the tapped layout. A tap hides it when
			// it is visible and shows it otherwise.
			var answer = (sender as StackLayout).Children[1] as Label;
			if (answer != null && sender.GetType() == typeof(StackLayout))
			{
				if (answer.IsVisible == true)
					answer.IsVisible = false;
				else
					answer.IsVisible = true;
			}
		}
	}
}
