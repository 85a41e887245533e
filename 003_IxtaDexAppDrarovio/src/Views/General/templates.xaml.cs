/*
 * Binds a Xamarin.Forms page to a ProductsHomeViewModel (new, new with a code set, or supplied by
 * the caller) and, each time the page appears, has that model load active policies and then active
 * renewals.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.General
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class ProductsHome : ContentPage
    {
        ViewModels.ProductsHomeViewModel objModel;

        public ProductsHome()
        {
            InitializeComponent();
            this.objModel = new ViewModels.ProductsHomeViewModel();
            this.BindingContext = objModel;
        }

        public ProductsHome(string pLobCode)
        {
            InitializeComponent();

            this.objModel = new ViewModels.ProductsHomeViewModel();
            // Assigned after construction, so the view model's constructor runs without this
            // value.
            this.objModel.pLobCode = pLobCode;

            this.BindingContext = objModel;
        }

        public ProductsHome(ViewModels.ProductsHomeViewModel viewModel)
        {
            InitializeComponent();

            this.objModel = viewModel;
            this.BindingContext = viewModel;
        }

        /// <summary>
        /// Runs on every appearance; the renewals call starts only after the policies call
        /// finishes.
        /// </summary>
        protected override async void OnAppearing()
        {
            await this.objModel.FnGetActivePolicies();
            await this.objModel.FnGetActiveRenewals();
        }
    }
}
