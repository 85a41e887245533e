using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxtaDex.Models;
using IxtaDex.ViewModels;

namespace IxtaDex.Views
{
    public partial class UploadDocumentPage : ContentPage
    {
        PolicyViewModel Model { set; get; }
        bool PageLoaded { set; get; }

        /// <summary>
        /// The policy uid is accepted but not stored; Model stays unassigned.
        /// </summary>
        public UploadDocumentPage(long polUid)
        {
            InitializeComponent();
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
