/*
 * Lets the user pick a photo and exposes it for preview. CmdUpload runs onUploadClick, which
 * initialises the media plugin and stops if the camera is unavailable or photo-taking is
 * unsupported. Otherwise it opens the photo picker and stores the chosen image's stream in
 * ImgStream. PreviewImg wraps whatever ImgStream holds at the moment the image source reads it,
 * and cancelling the picker leaves ImgStream unchanged.
 */
using IxtaDex.Helpers;
using System;
using System.IO;
using System.Windows.Input;
using Xamarin.Forms;

namespace IxtaDex.App.Drarovio.ViewModels
{
    public class ImageUploadViewModel
    {
        public Stream ImgStream { get; set; }

        public ImageSource PreviewImg => ImageSource.FromStream(() => ImgStream);

        public ICommand CmdUpload { get; protected set; }

        public bool HasError { get; set; } = true;
        public ImageUploadViewModel()
        {
            // Assign commands
            CmdUpload = new Command(onUploadClick);
        }

        private async void onUploadClick(object obj)
        {
           

            await Plugin.Media.CrossMedia.Current.Initialize();

            if (!Plugin.Media.CrossMedia.Current.IsCameraAvailable || !Plugin.Media.CrossMedia.Current.IsTakePhotoSupported)
            {
                // Error
                HasError = false;
                return;
            }

            using (var file = await Plugin.Media.CrossMedia.Current.PickPhotoAsync())
            {
                if (file == null)
                    return;
                ImgStream = file.GetStream();
            }
        }
    }
}
