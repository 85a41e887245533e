/*
 * Builds the dashboard page in code. A two-row grid holds a scrolling content column and a fixed
 * 65-unit footer row. The content stacks an ads carousel, a recent-quotes list, a products list, a
 * four-column services grid and a language button. Each part binds by name to the page's
 * BindingContext. Visible text comes from translation keys turned into bindings by Translate, and
 * SectionHeader and SectionLabel give each section the same heading style. Taps on tiles and
 * headers go to the page's handlers, with each tile's parameter carried on its gesture recognizer.
 */
using System;
using Abs.Controls;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.PartialViews;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Account
{
    public partial class DashboardPage : ContentPage
    {
        /// <summary>
        /// Layout is built in code, like the card and banner templates beside it: the ads carousel,
        /// the recent-quote cards, the product tiles and the service tiles, bound to
        /// DashboardViewModel.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = Color.White;
            SetBinding(FlowDirectionProperty, new Binding("CustFlowDir"));
            NavigationPage.SetTitleView(this, new HeaderNav());

            var grid = new Grid { RowSpacing = 0 };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(65) });

            var content = new StackLayout { Padding = new Thickness(0, 0, 0, 10) };

            // Ads
            var ads = new CarouselView
            {
                HeightRequest = 180,
                ItemTemplate = CreateImageItemTemplate()
            };
            ads.SetBinding(ItemsView.ItemsSourceProperty, "LstAds");
            content.Children.Add(ads);

            // Recent quotes; hidden while the user has none.
            var quotesSection = new StackLayout();
            quotesSection.Children.Add(SectionLabel("ResGeneral.lblMyQuotes"));
            var quotes = new CollectionView
            {
                HeightRequest = 120,
                ItemsLayout = LinearItemsLayout.Horizontal,
                ItemTemplate = new DataTemplate(new QuoteCardItemTemplate { root = this }.LoadDataTemplate)
            };
            quotes.SetBinding(ItemsView.ItemsSourceProperty, "LstDashActions");
            quotesSection.Children.Add(quotes);
            var noQuotes = new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("QuotesCount"),
                Value = 0
            };
            noQuotes.Setters.Add(new Setter { Property = IsVisibleProperty, Value = false });
            quotesSection.Triggers.Add(noQuotes);
            content.Children.Add(quotesSection);

            // Products
            content.Children.Add(SectionHeader("ResDashboard.lblProducts", On_ProductsAll, ViewProducts_Clicked));
            var products = new CollectionView
            {
                HeightRequest = 120,
                ItemsLayout = LinearItemsLayout.Horizontal,
                ItemTemplate = new DataTemplate(CreateProductItemView)
            };
            products.SetBinding(ItemsView.ItemsSourceProperty, "LstDashProducts");
            content.Children.Add(products);

            // Services; each parameter is a case of On_ServiceItem.
            content.Children.Add(SectionHeader("OtherServices.PgTitle", On_ServiceAll, ViewServices_Clicked));
            var services = new Grid
            {
                ColumnSpacing = 5,
                RowSpacing = 10,
                Margin = new Thickness(10, 0)
            };
            for (int column = 0; column < 4; column++)
            {
                services.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            }
            AddServiceTile(services, 0, 0, "EmergencyContact", "Services_Emergency.png", "OtherServices.lblEmergencyContact");
            AddServiceTile(services, 0, 1, "ConnectedGarages", "Services_Garages.png", "OtherServices.lblConnectedGarage");
            AddServiceTile(services, 0, 2, "RoadsideAssistance", "Services_RSA.png", "OtherServices.lblRoadsideAssistance");
            AddServiceTile(services, 0, 3, "TellaFriend", "Services_TellFriend.png", "OtherServices.lblTellaFriend");
            AddServiceTile(services, 1, 0, "MedicalNetwork", "Services_MedicalNw.png", "OtherServices.lblMedicalNetwork");
            AddServiceTile(services, 1, 1, "InsuranceGlossary", "Services_Glossary.png", "OtherServices.lblInsuranceGlossary");
            AddServiceTile(services, 1, 2, "RentaCar", "Services_RentCar.png", "OtherServices.lblRentaCar");
            AddServiceTile(services, 1, 3, "Promotions", "Services_Promotion.png", "OtherServices.lblPromotions");
            content.Children.Add(services);

            // Language switch
            var languageButton = new FlexButton
            {
                BackgroundColor = Color.White,
                TextColor = Color.FromHex("#007FC7"),
                BorderColor = Color.FromHex("#007FC7"),
                BorderWidth = 1,
                CornerRadius = 15,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 10, 0, 0)
            };
            languageButton.SetBinding(Button.TextProperty, Translate("ResDashboard.btnLanguage"));
            languageButton.SetBinding(Button.CommandProperty, "CmdLangChange");
            content.Children.Add(languageButton);

            var scroll = new ScrollView { Content = content };
            Grid.SetRow(scroll, 0);
            grid.Children.Add(scroll);

            // Footer
            var footer = new StackLayout { Margin = new Thickness(3) };
            footer.Children.Add(new FooterNav());
            Grid.SetRow(footer, 1);
            grid.Children.Add(footer);

            Content = grid;
        }

        /// <summary>
        /// Product tile for one DashProducts item; the tap passes DpLobCode to On_ProductTapped.
        /// </summary>
        private object CreateProductItemView()
        {
            // Each item gets a fresh tile, so DpProdIcon and DpProdName resolve against that
            // item's own BindingContext.
            var icon = new Image { HeightRequest = 50, Margin = new Thickness(0, 10, 0, 0) };
            icon.SetBinding(Image.SourceProperty, "DpProdIcon");

            var name = new Label
            {
                TextColor = Color.FromHex("#007EC7"),
                FontSize = 13,
                HorizontalTextAlignment = TextAlignment.Center
            };
            name.SetBinding(Label.TextProperty, "DpProdName");
            name.SetDynamicResource(Label.FontFamilyProperty, "AvenirNext-Bold");

            var tile = new StackLayout();
            tile.Children.Add(icon);
            tile.Children.Add(name);

            var tap = new TapGestureRecognizer();
            // Tapped passes CommandParameter on as TappedEventArgs.Parameter, so binding it here
            // hands On_ProductTapped the tapped item's DpLobCode.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "DpLobCode");
            tap.Tapped += On_ProductTapped;
            tile.GestureRecognizers.Add(tap);

            // A fixed width of 100 makes every tile the same size in the horizontal list, whatever
            // length the product name has.
            return new Frame
            {
                CornerRadius = 10,
                HasShadow = true,
                Padding = new Thickness(5),
                Margin = new Thickness(10, 5),
                WidthRequest = 100,
                BackgroundColor = Color.White,
                Content = tile
            };
        }

        /// <summary>
        /// Places one fixed service tile at the given cell of the four-column services grid, for
        /// example row 1, column 2 for RentaCar.
        /// </summary>
        private void AddServiceTile(Grid services, int row, int column, string service, string icon, string labelKey)
        {
            var name = new Label
            {
                TextColor = Color.FromHex("#007EC7"),
                FontSize = 12,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // The label text is a binding to the translated value of labelKey, not a fixed string.
            name.SetBinding(Label.TextProperty, Translate(labelKey));
            name.SetDynamicResource(Label.FontFamilyProperty, "AvenirNext-Bold");

            var tile = new StackLayout();
            tile.Children.Add(new Image { Source = ImageSource.FromFile(icon), HeightRequest = 40 });
            tile.Children.Add(name);
            // The service name is set as a constant parameter and reaches On_ServiceItem through
            // TappedEventArgs.Parameter, so it must match that handler's case text exactly.
            var tap = new TapGestureRecognizer { CommandParameter = service };
            tap.Tapped += On_ServiceItem;
            tile.GestureRecognizers.Add(tap);

            Grid.SetRow(tile, row);
            Grid.SetColumn(tile, column);
            services.Children.Add(tile);
        }

        /// <summary>
        /// Section heading: a tap on the title and the view-all button both open the full list.
        /// </summary>
        private static View SectionHeader(string titleKey, EventHandler titleTapped, EventHandler viewAllClicked)
        {
            var title = SectionLabel(titleKey);
            // StartAndExpand takes the spare width, so the view-all button sits at the far end of
            // the row. The margin is zeroed because the header row already has SectionLabel's
            // margin.
            title.HorizontalOptions = LayoutOptions.StartAndExpand;
            title.Margin = new Thickness(0);
            var tap = new TapGestureRecognizer();
            tap.Tapped += titleTapped;
            title.GestureRecognizers.Add(tap);

            var viewAll = new FlexButton
            {
                BackgroundColor = Color.Transparent,
                TextColor = Color.FromHex("#FF4500"),
                FontSize = 12,
                HorizontalOptions = LayoutOptions.End
            };
            viewAll.SetBinding(Button.TextProperty, Translate("ResDashboard.btnViewAll"));
            viewAll.Clicked += viewAllClicked;

            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(10, 10, 10, 0)
            };
            header.Children.Add(title);
            header.Children.Add(viewAll);
            return header;
        }

        /// <summary>
        /// Shared heading label for the quotes section and for each SectionHeader title.
        /// </summary>
        private static Label SectionLabel(string key)
        {
            var label = new Label
            {
                TextColor = Color.FromHex("#007EC7"),
                FontSize = 16,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(10, 10, 10, 0)
            };
            label.SetBinding(Label.TextProperty, Translate(key));
            // The font family is looked up by resource key, and the label follows that resource if
            // it changes later.
            label.SetDynamicResource(Label.FontFamilyProperty, "AvenirNext-Bold");
            return label;
        }

        private static BindingBase Translate(string key)
        {
            // Calls the translate extension by hand, with no service provider, and takes its typed
            // binding result so SetBinding can use it like a XAML markup value.
            return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
