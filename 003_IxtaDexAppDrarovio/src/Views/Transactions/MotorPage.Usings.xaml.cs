using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.PartialViews;
using IxtaDex.Service.Interface;
using IxtaDex.Shared.Helpers;
using IxtaDex.Shared.Models;
using Newtonsoft.Json;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MotorPage : BaseContentPage
    {
    }
}
