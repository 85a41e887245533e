/*
 * Builds a contact page from compiled XAML and binds it to a new view model that supplies its
 * data.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxtaDex.App.Drarovio.ViewModels;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IxtaDex.App.Drarovio.Models;
using Xamarin.Essentials;

namespace IxtaDex.App.Drarovio.Views.General
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUsPage : ContentPage
    {
        public ContactUsPage()
        {
            // Creates the XAML-defined elements, so it must run before any code touches them.
            InitializeComponent();
            // Each page instance gets its own view model, so no state is shared between pages.
            this.BindingContext = new ContactusViewModel();
        }

        private void Whatsapp_Clicked(object sender, EventArgs e)
        {
             
        }
    }
}
