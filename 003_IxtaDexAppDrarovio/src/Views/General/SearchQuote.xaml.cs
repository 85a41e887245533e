/*
 * A Xamarin.Forms page that builds a SearchQuoteViewModel and makes it the binding context. The
 * two-argument constructor also passes the search parameters and sets the quotation or renewal
 * flags first.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxtaDex.App.Drarovio.ViewModels;

namespace IxtaDex.App.Drarovio.Views.General
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SearchQuote : ContentPage{
	    SearchQuoteViewModel objModel;
        public SearchQuote (){
            InitializeComponent();
            BindingContext = objModel = new SearchQuoteViewModel();
        }
        public SearchQuote (string pLobCode, string pQuoteType){
			InitializeComponent ();
            objModel = new SearchQuoteViewModel();
            objModel.pLobCode   = pLobCode;
            objModel.pQuoteType = pQuoteType;
            // Only an exact "Q" selects quotation mode; any other value, including null, selects
            // renewal.
            if(pQuoteType == "Q"){
				objModel.Renewal = false;
				objModel.Quotation = true;
			}else{
                objModel.Renewal = true;
                objModel.Quotation = false;
			}
			// Bound after the properties are set, so the page's first binding pass reads the final
			// values.
			BindingContext = objModel;
		}
	}
}
