/*
 * Code-behind for the certificate page. It loads its XAML and binds a CertificateViewModel built
 * from the given policy uid, so each page instance is tied to one policy.
 */
using IxtaDex.Helpers;
using IxtaDex.ViewModels;
using System;
using Xamarin.Forms;

namespace IxtaDex.Views
{
    public partial class PolicyCertificatePage : ContentPage
    {
        private CertificateViewModel Model
        {
            set
            {
                BindingContext = value;
            }
        }

        public PolicyCertificatePage(long polUid)
        {
            InitializeComponent();
            Model = new CertificateViewModel(polUid);
           
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void DownloadCertificate_Clicked(object sender, EventArgs e)
        {   
        }

    }
}
