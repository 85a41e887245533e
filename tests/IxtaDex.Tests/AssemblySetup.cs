using Xunit;

// Xamarin.Forms keeps Application.Current, Device.PlatformServices and MessagingCenter in statics: no parallel tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
