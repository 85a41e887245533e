/*
 * Builds the sponsor step of the domestic-worker form in code, as a four-row grid with a heading,
 * a scrolling form, a Next button and a footer. Entries and pickers bind by path to the page's
 * binding context, and Next runs its CmdStep3 command.
 */
using System;
using System.Net.Http;
using System.Linq;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Abs.Controls;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.Models;
using IxtaDex.App.Drarovio.PartialViews;
using IxtaDex.Shared.Models;
using IxtaDex.App.Drarovio.ViewModels;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    public partial class DomesticWorkersStep3Page : ContentPage
    {
        private FlexEntry FullName;
        private FlexEntry MobileNo;
        private FlexEntry PObox;
        private FlexEntry Email;
        private FlexEntry Address;
        private FlexEntry feNation;
        private FlexEntry feProffesion;

        /// <summary>
        /// Grid rows are 40 for the header, star for the form, and 65 each for the button and the
        /// footer.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = Color.White;
            Padding = new Thickness(0);
            SetBinding(FlowDirectionProperty, new Binding("CustFlowDir"));
            NavigationPage.SetTitleView(this, new HeaderNav());

            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(65) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(65) });

            // Heading
            var headingLabel = new Label
            {
                Style = GetResource<Style>("PageHeading"),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            headingLabel.SetBinding(Label.TextProperty, Translate("ResTransDomesticWork.lblSponsorHead"));

            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 35,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                BackgroundColor = Color.FromHex("#F4F4F4")
            };
            header.Children.Add(headingLabel);
            header.Children.Add(new Image
            {
                Source = "Product_DomesticWorker.png",
                HeightRequest = 30,
                Margin = new Thickness(0, 0, 20, 0),
                HorizontalOptions = LayoutOptions.End
            });
            Grid.SetRow(header, 0);
            grid.Children.Add(header);

            // Form
            var form = new StackLayout
            {
                Padding = new Thickness(10),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Sponsor name
            var nameSection = new StackLayout { Margin = new Thickness(4) };
            nameSection.Children.Add(CreateFormLabel("ResTransDomesticWork.lblSponsorName"));
            FullName = new FlexEntry { Placeholder = "Enter Sponsor Name" };
            FullName.SetBinding(Entry.TextProperty, new Binding("PolicyInfo.PolAssrName"));
            FullName.Style = GetResource<Style>("FormEntry");
            nameSection.Children.Add(FullName);
            form.Children.Add(nameSection);

            // Mobile
            var mobileSection = new StackLayout { Margin = new Thickness(4, 10, 0, 0) };
            mobileSection.Children.Add(CreateFormLabel("AppResources.lblMobile"));
            MobileNo = new FlexEntry();
            MobileNo.SetBinding(Entry.PlaceholderProperty, Translate("Registration.lblPhMobile"));
            MobileNo.SetBinding(Entry.TextProperty, new Binding("PolicyInfo.PolAssrMobile", BindingMode.TwoWay));
            MobileNo.Style = GetResource<Style>("FormEntry");
            MobileNo.Keyboard = Keyboard.Telephone;
            mobileSection.Children.Add(MobileNo);
            form.Children.Add(mobileSection);

            // PO box
            var poBoxSection = new StackLayout { Margin = new Thickness(4, 10, 0, 0), IsVisible = false };
            poBoxSection.Children.Add(CreateFormLabel("AppResources.lblPoBox"));
            PObox = new FlexEntry();
            PObox.SetBinding(Entry.PlaceholderProperty, Translate("AppResources.lblPhPoBox"));
            PObox.SetBinding(Entry.TextProperty, new Binding("PolicyInfo.PolAssrPobox"));
            PObox.Style = GetResource<Style>("FormEntry");
            PObox.Keyboard = Keyboard.Telephone;
            poBoxSection.Children.Add(PObox);
            form.Children.Add(poBoxSection);

            // Email
            var emailSection = new StackLayout { Margin = new Thickness(4, 10, 0, 0) };
            emailSection.Children.Add(CreateFormLabel("AppResources.lblEmail"));
            Email = new FlexEntry();
            Email.SetBinding(Entry.PlaceholderProperty, Translate("Registration.lblPhEmail"));
            Email.Style = GetResource<Style>("FormEntry");
            Email.SetBinding(Entry.TextProperty, new Binding("PolicyInfo.PolAssrEmail", BindingMode.TwoWay));
            emailSection.Children.Add(Email);
            form.Children.Add(emailSection);

            // Policy from
            var policyFromSection = new StackLayout { Margin = new Thickness(4, 10, 0, 0) };
            policyFromSection.Children.Add(CreateFormLabel("AppResources.lblPolicyFm"));
            var policyFromPicker = new FlexDatePicker
            {
                MinimumDate = DateTime.Now,
                Format = "d/M/yyyy"
            };
            policyFromPicker.SetBinding(DatePicker.DateProperty, new Binding("PolFmDt"));
            policyFromPicker.Style = GetResource<Style>("FormDatePicker");
            policyFromPicker.SetBinding(DatePicker.MaximumDateProperty, new Binding("MaxDate"));
            policyFromSection.Children.Add(policyFromPicker);
            form.Children.Add(policyFromSection);

            // Policy to
            var policyToSection = new StackLayout { Margin = new Thickness(4, 10, 0, 0) };
            policyToSection.Children.Add(CreateFormLabel("AppResources.lblPolicyTo"));
            var policyToPicker = new FlexDatePicker();
            policyToPicker.SetBinding(DatePicker.MinimumDateProperty, new Binding("MinDate"));
            policyToPicker.Format = "d/M/yyyy";
            policyToPicker.SetBinding(DatePicker.DateProperty, new Binding("PolToDt"));
            policyToPicker.IsEnabled = false;
            policyToPicker.Style = GetResource<Style>("FormDatePicker");
            policyToPicker.SetBinding(DatePicker.MaximumDateProperty, new Binding("MaxDate"));
            policyToSection.Children.Add(policyToPicker);
            form.Children.Add(policyToSection);

            // Address
            var addressSection = new StackLayout { Margin = new Thickness(4, 10, 0, 0) };
            addressSection.Children.Add(CreateFormLabel("AppResources.lblAddress"));
            Address = new FlexEntry();
            Address.SetBinding(Entry.PlaceholderProperty, Translate("AppResources.lblAddress"));
            Address.Style = GetResource<Style>("FormEntry");
            Address.SetBinding(Entry.TextProperty, new Binding("PolicyInfo.polAssrAddr1", BindingMode.TwoWay));
            addressSection.Children.Add(Address);
            form.Children.Add(addressSection);

            // Nationality
            var nationalitySection = new StackLayout { Margin = new Thickness(4, 10, 0, 0) };
            nationalitySection.Children.Add(CreateFormLabel("AppResources.lblNationality"));
            feNation = new FlexEntry { Keyboard = Keyboard.Text };
            feNation.SetBinding(Entry.PlaceholderProperty, Translate("ResTravelPolicy.lblNationality"));
            feNation.Style = GetResource<Style>("FormEntry");
            feNation.Focused += feNation_Focused;
            feNation.SetBinding(Entry.TextProperty, new Binding("SelectedNationality.Text", BindingMode.TwoWay));
            feNation.FontFamily = GetResource<string>("AvenirNext-Regular");
            nationalitySection.Children.Add(feNation);
            form.Children.Add(nationalitySection);

            // Date of birth
            var dobSection = new StackLayout { Margin = new Thickness(4, 10, 0, 0) };
            dobSection.Children.Add(CreateFormLabel("AppResources.lblDateofbirth"));
            var dobPicker = new FlexDatePicker { Format = "d/M/yyyy" };
            dobPicker.SetBinding(DatePicker.MaximumDateProperty, new Binding("DobMaxDate"));
            dobPicker.SetBinding(DatePicker.MinimumDateProperty, new Binding("DobMinDate"));
            dobPicker.SetBinding(DatePicker.DateProperty, new Binding("PolAssrDob"));
            dobPicker.Style = GetResource<Style>("FormDatePicker");
            dobSection.Children.Add(dobPicker);
            form.Children.Add(dobSection);

            // ID expiry date
            var idExpirySection = new StackLayout { Margin = new Thickness(4, 10, 0, 0) };
            idExpirySection.Children.Add(CreateFormLabel("AppResources.lblQatarIDExpDt"));
            var idExpiryPicker = new FlexDatePicker { Format = "d/M/yyyy" };
            idExpiryPicker.SetBinding(DatePicker.MinimumDateProperty, new Binding("QatarIDMinDate"));
            idExpiryPicker.SetBinding(DatePicker.DateProperty, new Binding("PolAssrQidExpdt"));
            idExpiryPicker.Style = GetResource<Style>("FormDatePicker");
            idExpirySection.Children.Add(idExpiryPicker);
            form.Children.Add(idExpirySection);

            // Profession
            var professionSection = new StackLayout { Margin = new Thickness(4, 10, 0, 0) };
            professionSection.Children.Add(CreateFormLabel("AppResources.lblProffesion"));
            feProffesion = new FlexEntry { Keyboard = Keyboard.Text };
            feProffesion.SetBinding(Entry.PlaceholderProperty, Translate("AppResources.lblProffesion"));
            feProffesion.Style = GetResource<Style>("FormEntry");
            feProffesion.Focused += feProffesion_Focused;
            feProffesion.SetBinding(Entry.TextProperty, new Binding("SelectedProffesion.Text", BindingMode.TwoWay));
            feProffesion.FontFamily = GetResource<string>("AvenirNext-Regular");
            professionSection.Children.Add(feProffesion);
            form.Children.Add(professionSection);

            // ID upload
            var idUploadSection = new StackLayout();
            idUploadSection.Children.Add(CreateFormLabel("AppResources.lblCivilId"));
            var idUpload = new FlexFileUpload { VerticalOptions = LayoutOptions.Center };
            idUpload.SetBinding(FlexFileUpload.TitleProperty, Translate("AppResources.lblCivilId"));
            idUpload.SetBinding(FlexFileUpload.ImgSourceProperty, new Binding("VehImg2", BindingMode.TwoWay));
            idUploadSection.Children.Add(idUpload);
            form.Children.Add(idUploadSection);

            var scrollView = new ScrollView { Content = form };
            Grid.SetRow(scrollView, 1);
            grid.Children.Add(scrollView);

            // Next button
            var buttonBar = new StackLayout();
            var nextButton = new FlexButton
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            nextButton.SetBinding(Button.CommandProperty, new Binding("CmdStep3"));
            nextButton.BackgroundColor = Color.FromRgb(255, 69, 0);
            nextButton.SetBinding(Button.TextProperty, Translate("AppResources.btnNext"));
            nextButton.Style = GetResource<Style>("FormButton");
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

        private static Label CreateFormLabel(string resourceKey)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, Translate(resourceKey));
            label.Style = GetResource<Style>("FormLabel");
            return label;
        }

        private static BindingBase Translate(string resourceKey)
        {
            // No service provider is passed, since this runs outside XAML.
            return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = resourceKey }).ProvideValue(null);
        }

        private static T GetResource<T>(string key)
        {
            // A missing key or a value of another type throws here, so every style and font key
            // used above must exist in the app resources.
            return (T)Application.Current.Resources[key];
        }
    }
}
