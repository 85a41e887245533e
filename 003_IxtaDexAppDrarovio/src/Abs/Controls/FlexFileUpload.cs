using Plugin.Media;
using System;
using System.IO;
using Xamarin.Forms;

namespace Abs.Controls
{
    /// <summary>
    /// Upload box: a button showing Title picks a photo from the gallery, and ImgSource holds the
    /// photo as a base64 string (what the view models send as PimgImage). The picked photo is
    /// shown under the button.
    /// </summary>
    public class FlexFileUpload : ContentView
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(FlexFileUpload), null);

        /// <summary>
        /// Two-way by default, so a picked photo is written back to the bound view model field.
        /// </summary>
        public static readonly BindableProperty ImgSourceProperty =
            BindableProperty.Create(nameof(ImgSource), typeof(string), typeof(FlexFileUpload), null,
                BindingMode.TwoWay, propertyChanged: OnImgSourceChanged);

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string ImgSource
        {
            get { return (string)GetValue(ImgSourceProperty); }
            set { SetValue(ImgSourceProperty, value); }
        }

        readonly Button btnUpload;
        readonly Image imgPreview;

        public FlexFileUpload()
        {
            btnUpload = new Button();
            btnUpload.SetBinding(Button.TextProperty, new Binding(nameof(Title), source: this));
            btnUpload.Clicked += OnUploadClicked;

            imgPreview = new Image
            {
                HeightRequest = 150,
                Aspect = Aspect.AspectFit,
                IsVisible = false
            };

            Content = new StackLayout
            {
                Children = { btnUpload, imgPreview }
            };
        }

        private async void OnUploadClicked(object sender, EventArgs e)
        {
            await CrossMedia.Current.Initialize();

            using (var file = await CrossMedia.Current.PickPhotoAsync())
            {
                // Null when the user leaves the gallery without choosing.
                if (file == null)
                    return;

                using (Stream stream = file.GetStream())
                using (var memory = new MemoryStream())
                {
                    await stream.CopyToAsync(memory);
                    ImgSource = Convert.ToBase64String(memory.ToArray());
                }
            }
        }

        static void OnImgSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (FlexFileUpload)bindable;
            string base64 = newValue as string;
            if (string.IsNullOrEmpty(base64))
            {
                control.imgPreview.Source = null;
                control.imgPreview.IsVisible = false;
                return;
            }

            byte[] bytes = Convert.FromBase64String(base64);
            control.imgPreview.Source = ImageSource.FromStream(() => new MemoryStream(bytes));
            control.imgPreview.IsVisible = true;
        }
    }
}
