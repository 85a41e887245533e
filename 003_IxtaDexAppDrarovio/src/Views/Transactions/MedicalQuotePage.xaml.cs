using IxtaDex.App.Drarovio.AppSettings;
using IxtaDex.App.Drarovio.Resources.Constants;
using IxtaDex.App.Drarovio.ViewModels.Transactions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MedicalQuotePage : ContentPage
	{
		public MedicalQuotePage ()
		{
			// Builds the centred welcome label from MedicalQuotePage.xaml; without this call the
			// page stays empty.
			InitializeComponent ();
		}
	}
}
