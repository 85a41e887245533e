using IxtaDex.Models;
using IxtaDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
    public partial class SummaryPage : ContentPage
    {
        /// <summary>
        /// The policy uid, goto type and flag are accepted but not stored or used.
        /// </summary>
        public SummaryPage(long pPolUid, string pGotoType, string pFlag)
        {



            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

    }
}
