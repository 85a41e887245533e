/*
 * Lists insurance policies with a search filter. On each appearance the page passes its name to
 * JSONHelper.SaveUserSave, binds a new InsurancePoliciesViewModel and forwards each search-text
 * change to that model's FilterCommand.
 */
using IxtaDex.Helpers;
using IxtaDex.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FindInsurancePolicyPage : ContentPage
	{
		public FindInsurancePolicyPage()
		{
			InitializeComponent();

		}
		protected async override void OnAppearing()
		{
			await JSONHelper.SaveUserSave("FindInsurancePolicyPage");
			this.BindingContext = new InsurancePoliciesViewModel();
			// The handler reads BindingContext at the time the text changes, so it uses whichever
			// model is bound at that moment.
			SearchBar.TextChanged += (sender,e) =>
			{
				(BindingContext as InsurancePoliciesViewModel).FilterCommand.Execute(e.NewTextValue);
			
			};
			base.OnAppearing();

		}

		async void SearchByPlate_Clicked(object sender, EventArgs e)
		{
			await Navigation.PushAsync(new SearchPolicyPage());
		}
	}
}
