/*
 * Builds the insured-details step of the motor flow in code: a four-row grid holding a heading
 * bar, a scrolling form bound to the binding context, a Next button bound to CmdStep3, and a
 * footer. Labels and placeholders get translated text through bindings made by the helpers below.
 */
using Abs.Controls;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.PartialViews;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    public partial class MotorStep3Page : ContentPage
    {
        /// <summary>
        /// These entries are kept in fields that the rest of the partial class can reach, while the
        /// date pickers stay local.
        /// </summary>
        private FlexEntry FullName;
        private FlexEntry MobileNo;
        private FlexEntry PObox;
        private FlexEntry Email;
        private FlexEntry Address;
        private FlexEntry feNation;
        private FlexEntry feProffesion;
        private FlexEntry Remarks;

        private void InitializeComponent()
        {
            BackgroundColor = Color.White;
            SetBinding(FlowDirectionProperty, new Binding("CustFlowDir"));
            NavigationPage.SetTitleView(this, new HeaderNav());

            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(65) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(65) });

            // Heading bar
            var headingLabel = new Label
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Style = Resource<Style>("PageHeading")
            };
            headingLabel.SetBinding(Label.TextProperty, Translate("AppResources.lblInsuredInfo"));

            var headingImage = new Image
            {
                Source = ImageSource.FromFile("Product_Motor.png"),
                HeightRequest = 30,
                Margin = new Thickness(0, 0, 20, 0)
            };

            var heading = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 35,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                BackgroundColor = Color.FromHex("#F4F4F4")
            };
            heading.Children.Add(headingLabel);
            heading.Children.Add(headingImage);
            Grid.SetRow(heading, 0);
            grid.Children.Add(heading);

            // Form
            var form = new StackLayout
            {
                Padding = new Thickness(25),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var fieldMargin = new Thickness(4, 10, 0, 0);

            FullName = new FlexEntry { Placeholder = "Your Full Name", Style = Resource<Style>("FormEntry") };
            FullName.SetBinding(Entry.TextProperty, "PolicyInfo.PolAssrName");
            form.Children.Add(Section(new Thickness(4), FormLabel("AppResources.lblInsuredName"), FullName));

            MobileNo = new FlexEntry { Placeholder = "Your Mobile No", Style = Resource<Style>("FormEntry"), Keyboard = Keyboard.Telephone };
            MobileNo.SetBinding(Entry.TextProperty, "PolicyInfo.PolAssrMobile", BindingMode.TwoWay);
            form.Children.Add(Section(fieldMargin, FormLabel("AppResources.lblMobile"), MobileNo));

            PObox = new FlexEntry { Placeholder = "Your P.O Box", Style = Resource<Style>("FormEntry"), Keyboard = Keyboard.Telephone };
            PObox.SetBinding(Entry.TextProperty, "PolicyInfo.PolAssrPobox");
            var poBoxSection = Section(fieldMargin, FormLabel("AppResources.lblPoBox"), PObox);
            poBoxSection.IsVisible = false;
            form.Children.Add(poBoxSection);

            Email = new FlexEntry { Placeholder = "Your Email address", Style = Resource<Style>("FormEntry") };
            Email.SetBinding(Entry.TextProperty, "PolicyInfo.PolAssrEmail", BindingMode.TwoWay);
            form.Children.Add(Section(fieldMargin, FormLabel("AppResources.lblEmail"), Email));

            var policyFrom = new FlexDatePicker { Style = Resource<Style>("FormDatePicker"), Format = "d/M/yyyy" };
            policyFrom.SetBinding(DatePicker.MinimumDateProperty, "MinDate");
            policyFrom.SetBinding(DatePicker.DateProperty, "PolFmDt");
            policyFrom.SetBinding(DatePicker.MaximumDateProperty, "MaxDate");
            form.Children.Add(Section(fieldMargin, FormLabel("AppResources.lblPolicyFm"), policyFrom));

            var policyTo = new FlexDatePicker { Style = Resource<Style>("FormDatePicker"), Format = "d/M/yyyy", IsEnabled = false };
            policyTo.SetBinding(DatePicker.MinimumDateProperty, "MinDate");
            policyTo.SetBinding(DatePicker.DateProperty, "PolToDt");
            policyTo.SetBinding(DatePicker.MaximumDateProperty, "MaxDate");
            form.Children.Add(Section(fieldMargin, FormLabel("AppResources.lblPolicyTo"), policyTo));

            Address = new FlexEntry { Placeholder = "Your Location", Style = Resource<Style>("FormEntry") };
            Address.SetBinding(Entry.TextProperty, "PolicyInfo.polAssrAddr1", BindingMode.TwoWay);
            form.Children.Add(Section(fieldMargin, FormLabel("AppResources.lblAddress"), Address));

            feNation = new FlexEntry
            {
                Keyboard = Keyboard.Text,
                Style = Resource<Style>("FormEntry"),
                FontFamily = Resource<string>("AvenirNext-Regular")
            };
            feNation.SetBinding(Entry.PlaceholderProperty, Translate("AppResources.lblNationality"));
            feNation.Focused += feNation_Focused;
            feNation.SetBinding(Entry.TextProperty, "SelectedNationality.Text", BindingMode.TwoWay);
            form.Children.Add(Section(fieldMargin, FormLabel("AppResources.lblNationality"), feNation));

            var dateOfBirth = new FlexDatePicker { Format = "d/M/yyyy", Style = Resource<Style>("FormDatePicker") };
            dateOfBirth.SetBinding(DatePicker.MaximumDateProperty, "DobMaxDate");
            dateOfBirth.SetBinding(DatePicker.MinimumDateProperty, "DobMinDate");
            dateOfBirth.SetBinding(DatePicker.DateProperty, "PolAssrDob");
            form.Children.Add(Section(fieldMargin, FormLabel("AppResources.lblDateofbirth"), dateOfBirth));

            var idExpiry = new FlexDatePicker { Format = "d/M/yyyy", Style = Resource<Style>("FormDatePicker") };
            idExpiry.SetBinding(DatePicker.MinimumDateProperty, "QatarIDMinDate");
            idExpiry.SetBinding(DatePicker.DateProperty, "PolAssrQidExpdt");
            form.Children.Add(Section(fieldMargin, FormLabel("AppResources.lblQatarIDExpDt"), idExpiry));

            feProffesion = new FlexEntry
            {
                Keyboard = Keyboard.Text,
                Style = Resource<Style>("FormEntry"),
                FontFamily = Resource<string>("AvenirNext-Regular")
            };
            feProffesion.SetBinding(Entry.PlaceholderProperty, Translate("AppResources.lblProffesion"));
            feProffesion.Focused += feProffesion_Focused;
            feProffesion.SetBinding(Entry.TextProperty, "SelectedProffesion.Text", BindingMode.TwoWay);
            form.Children.Add(Section(fieldMargin, FormLabel("AppResources.lblProffesion"), feProffesion));

            var civilIdUpload = new FlexFileUpload { VerticalOptions = LayoutOptions.Center };
            civilIdUpload.SetBinding(FlexFileUpload.TitleProperty, Translate("AppResources.lblCivilId"));
            civilIdUpload.SetBinding(FlexFileUpload.ImgSourceProperty, "VehImg5", BindingMode.TwoWay);
            var civilIdSection = new StackLayout();
            civilIdSection.Children.Add(FormLabel("AppResources.lblCivilId"));
            civilIdSection.Children.Add(civilIdUpload);
            form.Children.Add(civilIdSection);

            Remarks = new FlexEntry { Placeholder = "Remarks", Style = Resource<Style>("FormEntry") };
            Remarks.SetBinding(Entry.TextProperty, "PolicyInfo.polAssrRemarks", BindingMode.TwoWay);
            var remarksSection = Section(fieldMargin, FormLabel("AppResources.lblRemarks"), Remarks);
            remarksSection.IsVisible = false;
            form.Children.Add(remarksSection);

            form.Children.Add(new StackLayout());

            var scroll = new ScrollView { Content = form };
            Grid.SetRow(scroll, 1);
            grid.Children.Add(scroll);

            // Next button
            var nextButton = new FlexButton
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.FromHex("#FF4500"),
                Style = Resource<Style>("FormButton")
            };
            nextButton.SetBinding(Button.CommandProperty, "CmdStep3");
            nextButton.SetBinding(Button.TextProperty, Translate("AppResources.btnNext"));

            var buttonBar = new StackLayout { Padding = new Thickness(0) };
            buttonBar.Children.Add(nextButton);
            Grid.SetRow(buttonBar, 2);
            grid.Children.Add(buttonBar);

            // Footer
            var footer = new StackLayout { Margin = new Thickness(0) };
            footer.Children.Add(new FooterNav());
            Grid.SetRow(footer, 3);
            grid.Children.Add(footer);

            Content = grid;
        }

        private static StackLayout Section(Thickness margin, View label, View field)
        {
            var section = new StackLayout { Margin = margin };
            section.Children.Add(label);
            section.Children.Add(field);
            return section;
        }

        private static Label FormLabel(string key)
        {
            var label = new Label { Style = Resource<Style>("FormLabel") };
            label.SetBinding(Label.TextProperty, Translate(key));
            return label;
        }

        /// <summary>
        /// Calls the extension directly with a null service provider to get a binding to the
        /// translated text for the key.
        /// </summary>
        private static BindingBase Translate(string key)
        {
            return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        /// <summary>
        /// Reads the current application's resource dictionary; a missing key or a value of another
        /// type throws.
        /// </summary>
        private static T Resource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }
    }
}
