/*
 * Builds a travel-step page in code: a header, a scrolling passenger carousel paged by an
 * indicator and two-way bound to the view model's PassengerIndex, a Next button bound to
 * CmdSaveMember, and a footer.
 */
using Xamarin.Forms;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.PartialViews;
using IxtaDex.App.Drarovio.ViewModels;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    public partial class TravelStep4Page : ContentPage
    {
        private TravelStep4Page PassengerPg;
        private CarouselView cvPassengerDetails;
        private IndicatorView indicatorView;

        public TravelStep4Page(TransTravelViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }

        /// <summary>
        /// The carousel's DataTemplate calls this to create item content.
        /// </summary>
        private object LoadPassengerTemplate()
        {
            return new PassengerItemTemplate().LoadDataTemplate();
        }

        private void InitializeComponent()
        {
            var nameScope = Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);

            var carousel = new CarouselView();
            var indicator = new IndicatorView();

            nameScope.RegisterName("PassengerPg", this);
            if (StyleId == null)
                StyleId = "PassengerPg";
            nameScope.RegisterName("cvPassengerDetails", carousel);
            if (carousel.StyleId == null)
                carousel.StyleId = "cvPassengerDetails";
            nameScope.RegisterName("indicatorView", indicator);
            if (indicator.StyleId == null)
                indicator.StyleId = "indicatorView";

            PassengerPg = this;
            cvPassengerDetails = carousel;
            indicatorView = indicator;

            BackgroundColor = Color.White;
            SetBinding(VisualElement.FlowDirectionProperty, new Binding("CustFlowDir"));
            NavigationPage.SetTitleView(this, new HeaderNav());

            var grid0 = new Grid();
            grid0.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            grid0.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid0.RowDefinitions.Add(new RowDefinition { Height = new GridLength(65) });
            grid0.RowDefinitions.Add(new RowDefinition { Height = new GridLength(65) });

            var headerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 35d,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                BackgroundColor = Color.FromHex("#F4F4F4")
            };
            Grid.SetRow(headerLayout, 0);

            var headerLabel = new Label
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                BackgroundColor = Color.FromHex("#F4F4F4"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var headerText = new TranslateExtension { Text = "AppResources.lblPassengerInfo" };
            headerLabel.SetBinding(Label.TextProperty, ((Xamarin.Forms.Xaml.IMarkupExtension<BindingBase>)headerText).ProvideValue(null));
            headerLabel.Style = (Style)Application.Current.Resources["PageHeading"];
            headerLayout.Children.Add(headerLabel);

            var headerImage = new Image
            {
                Source = "Product_Travel.png",
                HeightRequest = 30d,
                Margin = new Thickness(0, 0, 20, 0)
            };
            headerLayout.Children.Add(headerImage);
            grid0.Children.Add(headerLayout);

            var scrollView = new ScrollView();
            Grid.SetRow(scrollView, 1);

            var contentLayout = new StackLayout
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical
            };

            carousel.SetBinding(ItemsView.ItemsSourceProperty, new Binding("PassengerInfo"));
            carousel.SetBinding(CarouselView.PositionProperty, new Binding("PassengerIndex", BindingMode.TwoWay));
            carousel.IndicatorView = indicator;
            carousel.Margin = new Thickness(20, 0, 20, 0);
            carousel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            carousel.ItemTemplate = new DataTemplate(LoadPassengerTemplate);
            contentLayout.Children.Add(carousel);

            indicator.Margin = new Thickness(0);
            indicator.Padding = new Thickness(0);
            indicator.IndicatorsShape = IndicatorShape.Square;
            indicator.IndicatorColor = Color.LightGray;
            indicator.SelectedIndicatorColor = Color.DarkGray;
            contentLayout.Children.Add(indicator);

            scrollView.Content = contentLayout;
            grid0.Children.Add(scrollView);

            var buttonLayout = new StackLayout();
            Grid.SetRow(buttonLayout, 2);

            var nextButton = new Abs.Controls.FlexButton
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            nextButton.SetBinding(Button.CommandProperty, new Binding("CmdSaveMember"));
            var nextText = new TranslateExtension { Text = "AppResources.btnNext" };
            nextButton.SetBinding(Button.TextProperty, ((Xamarin.Forms.Xaml.IMarkupExtension<BindingBase>)nextText).ProvideValue(null));
            nextButton.Style = (Style)Application.Current.Resources["FormButton"];
            nextButton.BackgroundColor = Color.FromHex("#FF4500");
            buttonLayout.Children.Add(nextButton);
            grid0.Children.Add(buttonLayout);

            var footerLayout = new StackLayout
            {
                Margin = new Thickness(0)
            };
            Grid.SetRow(footerLayout, 3);
            footerLayout.Children.Add(new FooterNav());
            grid0.Children.Add(footerLayout);

            Content = grid0;

            var formLabelPas = new Style(typeof(Label));
            formLabelPas.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(20, 0, 0, 0) });
            formLabelPas.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            formLabelPas.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#747474") });
            formLabelPas.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
            formLabelPas.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 13d });
            formLabelPas.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = "AvenirNext-Bold" });
            formLabelPas.Setters.Add(new Setter { Property = Label.TextTransformProperty, Value = TextTransform.Uppercase });
            Resources.Add("FormLabelPas", formLabelPas);
        }
    }
}
