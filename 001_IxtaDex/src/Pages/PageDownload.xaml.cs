using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Pages
{
    /// <summary>
    /// The files attached to the policy, listed while they are downloaded one by one.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageDownload : ContentPage
    {
        public PageDownload(List<string> files)
        {
            InitializeComponent();
            fileList.ItemsSource = files;
            emptyLabel.IsVisible = files == null || files.Count == 0;
        }
    }
}
