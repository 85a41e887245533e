/*
 * Code-behind for the notification page. It only loads its XAML layout and sets no binding
 * context.
 */
using IxtaDex.ViewModels;
using IxtaDex.Shared.Entities;
using Xamarin.Forms;

namespace IxtaDex.Views
{
    public partial class NotificationPage : ContentPage
    {
       
        public NotificationPage()
        {
            InitializeComponent();
        }

    }
}
