/*
 * Code-behind for a compiled XAML page that only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MedicalQuotePage : ContentPage
	{
		public MedicalQuotePage ()
		{
			// Builds the controls declared in XAML; named elements stay null until this runs.
			InitializeComponent ();
		}
	}
}
