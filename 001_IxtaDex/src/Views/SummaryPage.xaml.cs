using IxtaDex.Models;
using IxtaDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
    public partial class SummaryPage : ContentPage
    {
        /// <summary>
        /// The policy uid, goto type and flag go to the page's SummaryViewModel.
        /// </summary>
        public SummaryPage(long pPolUid, string pGotoType, string pFlag)
        {



            InitializeComponent();
            BindingContext = new SummaryViewModel(pPolUid, pGotoType, pFlag);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await ((SummaryViewModel)BindingContext).LoadPolicyAsync();
        }

    }
}
