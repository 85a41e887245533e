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
        /// The policy uid goes to the page's Model, which the layout binds to.
        /// </summary>
        public UploadDocumentPage(long polUid)
        {
            InitializeComponent();
            BindingContext = Model = new PolicyViewModel(nameof(UploadDocumentPage), polUid);
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
