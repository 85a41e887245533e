/*
 * Builds the insured-details step of a pleasure boat transaction in code, with no XAML.
 * InitializeComponent creates six named entries and registers them in the page's name scope. It
 * then lays out a four-row grid holding a heading, a scrollable form, a next button bound to
 * CmdStep3, and a footer. CreateField pairs each input with a translated label, and
 * CreateDatePicker binds each date and its limits to the binding context.
 */
using Abs.Controls;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.PartialViews;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Transactions {
    public partial class PleasureBoatStep3Page : ContentPage {
        private FlexEntry FullName;
        private FlexEntry MobileNo;
        private FlexEntry PObox;
        private FlexEntry Email;
        private FlexEntry feNation;
        private FlexEntry feProffesion;

        /// <summary>
        /// FullName and PObox bind with the default mode, while MobileNo, Email, nationality and
        /// profession bind TwoWay.
        /// </summary>
        private void InitializeComponent() {
            FullName = new FlexEntry();
            MobileNo = new FlexEntry();
            PObox = new FlexEntry();
            Email = new FlexEntry();
            feNation = new FlexEntry();
            feProffesion = new FlexEntry();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            RegisterName(nameScope, "FullName", FullName);
            RegisterName(nameScope, "MobileNo", MobileNo);
            RegisterName(nameScope, "PObox", PObox);
            RegisterName(nameScope, "Email", Email);
            RegisterName(nameScope, "feNation", feNation);
            RegisterName(nameScope, "feProffesion", feProffesion);

            BackgroundColor = Color.White;
            Padding = new Thickness(0);
            SetBinding(FlowDirectionProperty, new Binding("CustFlowDir"));
            NavigationPage.SetTitleView(this, new HeaderNav());

            var gridOverView = new Grid();
            gridOverView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            gridOverView.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            gridOverView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(65) });
            gridOverView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(65) });

            var headingColor = Color.FromRgb(244, 244, 244);

            var pageHeading = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 35,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                BackgroundColor = headingColor
            };
            Grid.SetRow(pageHeading, 0);

            var headingLabel = new Label {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                BackgroundColor = headingColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            headingLabel.SetBinding(Label.TextProperty, Translate("AppResources.lblInsuredInfo"));
            headingLabel.SetDynamicResource(VisualElement.StyleProperty, "PageHeading");
            pageHeading.Children.Add(headingLabel);

            var productImage = new Image {
                Source = ImageSource.FromFile("Product_PleasureBoat.png"),
                HeightRequest = 30,
                Margin = new Thickness(0, 0, 20, 0)
            };
            pageHeading.Children.Add(productImage);
            gridOverView.Children.Add(pageHeading);

            var scrollView = new ScrollView();
            Grid.SetRow(scrollView, 1);

            var stackContentSec = new StackLayout {
                Padding = new Thickness(20),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var fieldMargin = new Thickness(4, 10, 0, 0);

            FullName.Placeholder = "Your Full Name";
            FullName.SetBinding(Entry.TextProperty, new Binding("PolicyInfo.PolAssrName"));
            FullName.SetDynamicResource(VisualElement.StyleProperty, "FormEntry");
            stackContentSec.Children.Add(CreateField("AppResources.lblInsuredName", FullName, new Thickness(4)));

            MobileNo.Placeholder = "Your Mobile No";
            MobileNo.SetBinding(Entry.TextProperty, new Binding("PolicyInfo.PolAssrMobile", BindingMode.TwoWay));
            MobileNo.SetDynamicResource(VisualElement.StyleProperty, "FormEntry");
            MobileNo.Keyboard = Keyboard.Telephone;
            stackContentSec.Children.Add(CreateField("AppResources.lblMobile", MobileNo, fieldMargin));

            PObox.Placeholder = "Your P.O Box";
            PObox.SetBinding(Entry.TextProperty, new Binding("PolicyInfo.PolAssrPobox"));
            PObox.SetDynamicResource(VisualElement.StyleProperty, "FormEntry");
            PObox.Keyboard = Keyboard.Telephone;
            stackContentSec.Children.Add(CreateField("AppResources.lblPoBox", PObox, fieldMargin));

            Email.Placeholder = "Your Email address";
            Email.SetDynamicResource(VisualElement.StyleProperty, "FormEntry");
            Email.SetBinding(Entry.TextProperty, new Binding("PolicyInfo.PolAssrEmail", BindingMode.TwoWay));
            stackContentSec.Children.Add(CreateField("AppResources.lblEmail", Email, fieldMargin));

            var policyFromPicker = CreateDatePicker("PolFmDt", "MinDate", "MaxDate");
            stackContentSec.Children.Add(CreateField("AppResources.lblPolicyFm", policyFromPicker, fieldMargin));

            var policyToPicker = CreateDatePicker("PolToDt", "MinDate", "MaxDate");
            policyToPicker.IsEnabled = false;
            stackContentSec.Children.Add(CreateField("AppResources.lblPolicyTo", policyToPicker, fieldMargin));

            feNation.Keyboard = Keyboard.Text;
            feNation.SetBinding(Entry.PlaceholderProperty, Translate("ResTravelPolicy.lblNationality"));
            feNation.SetDynamicResource(VisualElement.StyleProperty, "FormEntry");
            feNation.Focused += feNation_Focused;
            feNation.SetBinding(Entry.TextProperty, new Binding("SelectedNationality.Text", BindingMode.TwoWay));
            feNation.SetDynamicResource(Entry.FontFamilyProperty, "AvenirNext-Regular");
            stackContentSec.Children.Add(CreateField("AppResources.lblNationality", feNation, fieldMargin));

            var dateOfBirthPicker = CreateDatePicker("PolAssrDob", "DobMinDate", "DobMaxDate");
            stackContentSec.Children.Add(CreateField("AppResources.lblDateofbirth", dateOfBirthPicker, fieldMargin));

            var idExpiryPicker = CreateDatePicker("PolAssrQidExpdt", "QatarIDMinDate", null);
            stackContentSec.Children.Add(CreateField("AppResources.lblQatarIDExpDt", idExpiryPicker, fieldMargin));

            feProffesion.Keyboard = Keyboard.Text;
            feProffesion.SetBinding(Entry.PlaceholderProperty, Translate("AppResources.lblProffesion"));
            feProffesion.SetDynamicResource(VisualElement.StyleProperty, "FormEntry");
            feProffesion.Focused += feProffesion_Focused;
            feProffesion.SetBinding(Entry.TextProperty, new Binding("SelectedProffesion.Text", BindingMode.TwoWay));
            feProffesion.SetDynamicResource(Entry.FontFamilyProperty, "AvenirNext-Regular");
            stackContentSec.Children.Add(CreateField("AppResources.lblProffesion", feProffesion, fieldMargin));

            var idImageUpload = new FlexFileUpload { VerticalOptions = LayoutOptions.Center };
            idImageUpload.SetBinding(FlexFileUpload.TitleProperty, Translate("AppResources.lblCivilId"));
            idImageUpload.SetBinding(FlexFileUpload.ImgSourceProperty, new Binding("VehImg2", BindingMode.TwoWay));
            stackContentSec.Children.Add(CreateField("AppResources.lblCivilId", idImageUpload, new Thickness(0)));

            scrollView.Content = stackContentSec;
            gridOverView.Children.Add(scrollView);

            var stackSubmitSec = new StackLayout();
            Grid.SetRow(stackSubmitSec, 2);

            var nextButton = new FlexButton {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromRgb(255, 69, 0)
            };
            nextButton.SetBinding(Button.CommandProperty, new Binding("CmdStep3"));
            nextButton.SetBinding(Button.TextProperty, Translate("AppResources.btnNext"));
            nextButton.SetDynamicResource(VisualElement.StyleProperty, "FormButton");
            stackSubmitSec.Children.Add(nextButton);
            gridOverView.Children.Add(stackSubmitSec);

            var footerSection = new StackLayout { Margin = new Thickness(0) };
            Grid.SetRow(footerSection, 3);
            footerSection.Children.Add(new FooterNav());
            gridOverView.Children.Add(footerSection);

            Content = gridOverView;
        }

        /// <summary>
        /// An existing StyleId is kept; only a null one takes the registered name.
        /// </summary>
        private static void RegisterName(INameScope nameScope, string name, Element element) {
            nameScope.RegisterName(name, element);
            if (element.StyleId == null) {
                element.StyleId = name;
            }
        }

        /// <summary>
        /// Calls the markup extension directly, with a null service provider, to get a binding for
        /// the resource key.
        /// </summary>
        private static BindingBase Translate(string key) {
            IMarkupExtension<BindingBase> extension = new TranslateExtension { Text = key };
            return extension.ProvideValue(null);
        }

        private static StackLayout CreateField(string labelKey, View input, Thickness margin) {
            var label = new Label();
            label.SetBinding(Label.TextProperty, Translate(labelKey));
            label.SetDynamicResource(VisualElement.StyleProperty, "FormLabel");

            var section = new StackLayout { Margin = margin };
            section.Children.Add(label);
            section.Children.Add(input);
            return section;
        }

        /// <summary>
        /// Passing null for maximumDatePath leaves MaximumDate unbound, as the ID expiry picker
        /// does.
        /// </summary>
        private static FlexDatePicker CreateDatePicker(string datePath, string minimumDatePath, string maximumDatePath) {
            var picker = new FlexDatePicker { Format = "d/M/yyyy" };
            picker.SetBinding(DatePicker.MinimumDateProperty, new Binding(minimumDatePath));
            if (maximumDatePath != null) {
                picker.SetBinding(DatePicker.MaximumDateProperty, new Binding(maximumDatePath));
            }
            picker.SetBinding(DatePicker.DateProperty, new Binding(datePath));
            picker.SetDynamicResource(VisualElement.StyleProperty, "FormDatePicker");
            return picker;
        }
    }
}
