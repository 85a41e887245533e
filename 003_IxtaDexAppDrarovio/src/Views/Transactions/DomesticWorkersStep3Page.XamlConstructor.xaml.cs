/*
 * Code-behind for a Xamarin.Forms page whose layout lives in XAML compiled at build time; the
 * constructor only loads that markup.
 */
using Abs.Controls;
using IxtaDex.App.Drarovio.Models.DomesticWorkers;
using IxtaDex.App.Drarovio.Services.DomesticWorkerService;
using IxtaDex.App.Drarovio.Stores;
using IxtaDex.App.Drarovio.ViewMap.Transactions;
using IxtaDex.App.Drarovio.ViewMaps.DomWorkers;
using IxtaDex.Shared.Common;
using IxtaDex.Shared.Diagnostics;
using IxtaDex.Shared.Finger;
using IxtaDex.Shared.Localisation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DomesticWorkersStep3Page : ContentPage
    {
        public DomesticWorkersStep3Page()
        {
            // Builds the page from its XAML; named elements stay null until this runs, so added
            // constructor code belongs after it.
            InitializeComponent();
        }
    }
}
