/*
 * Builds a data template in which each bound item is used as the URI of an image that is cached,
 * given a 10-unit margin and wrapped in a stack layout.
 */
using System;
using System.Net.Http;
using IxtaDex.App.Drarovio.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using IxtaDex.App.Drarovio.Helpers;

namespace IxtaDex.App.Drarovio.Views.Account
{
    public partial class DashboardPage : ContentPage
    {
        private DataTemplate CreateImageItemTemplate()
        {
            // The factory runs for each item view created, so every item gets its own image source
            // and layout.
            return new DataTemplate(() =>
            {
                // A downloaded image is reused from the cache for five days before it is fetched
                // again.
                var imageSource = new UriImageSource
                {
                    CacheValidity = TimeSpan.FromDays(5),
                    CachingEnabled = true
                };
                // Binding to "." uses the whole binding context, the item itself, as the URI.
                imageSource.SetBinding(UriImageSource.UriProperty, ".");

                var image = new Image
                {
                    Margin = new Thickness(10),
                    Source = imageSource
                };

                var layout = new StackLayout
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0)
                };
                layout.Children.Add(image);

                return layout;
            });
        }
    }
}
