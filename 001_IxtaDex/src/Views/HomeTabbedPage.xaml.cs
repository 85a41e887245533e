/*
 * Tabbed page whose code-behind only loads its XAML-defined layout.
 */
using IxtaDex.Helpers;
using IxtaDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomeTabbedPage : TabbedPage
	{
		public HomeTabbedPage ()
		{
			InitializeComponent ();
		}

    }
}
