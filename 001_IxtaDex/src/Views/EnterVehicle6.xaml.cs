using System;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
    /// <summary>
    /// Picks the photo of the vehicle's document from the gallery; the photo goes to
    /// OnSourceSelected once the popup has closed.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterVehicle6 : PopupPage
    {
        public event EventHandler<MediaFile> OnSourceSelected;

        public EnterVehicle6()
        {
            InitializeComponent();
        }

        async void GalleryButton_Clicked(object sender, EventArgs e)
        {
            await CrossMedia.Current.Initialize();
            MediaFile file = await CrossMedia.Current.PickPhotoAsync();
            if (file == null)
                return;

            await PopupNavigation.Instance.PopAsync();
            OnSourceSelected?.Invoke(this, file);
        }

        async void CancelButton_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
