/*
 * Builds the insured-details form page in code as a four-row grid: a translated header, a
 * scrolling form, a Next button bound to CmdStep3, and a footer. The fields bind to the page's
 * binding context. The helpers at the end pull styles from application resources and turn resource
 * keys into translated text bindings.
 */
using Abs.Controls;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.PartialViews;
using IxtaDex.App.Drarovio.Views.Transactions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    public partial class HomeStep3Page : ContentPage
    {
        private FlexEntry FullName;
        private FlexEntry MobileNo;
        private FlexEntry PObox;
        private FlexEntry Email;
        private FlexEntry Address;
        private FlexEntry feNation;
        private FlexEntry feProffesion;

        private void InitializeComponent()
        {
            BackgroundColor = Color.White;
            Padding = new Thickness(0);
            SetBinding(VisualElement.FlowDirectionProperty, new Binding("CustFlowDir"));
            NavigationPage.SetTitleView(this, new HeaderNav());

            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(65) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(65) });

            var headerColor = Color.FromHex("#F4F4F4");
            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 35,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                BackgroundColor = headerColor
            };
            var heading = new Label
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                BackgroundColor = headerColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Style = (Style)FromResources("PageHeading")
            };
            heading.SetBinding(Label.TextProperty, Translate("AppResources.lblInsuredInfo"));
            header.Children.Add(heading);
            header.Children.Add(new Image
            {
                Source = "Product_Home.png",
                HeightRequest = 30,
                Margin = new Thickness(0, 0, 20, 0)
            });
            Grid.SetRow(header, 0);
            grid.Children.Add(header);

            var form = new StackLayout
            {
                Padding = new Thickness(15),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var fieldMargin = new Thickness(4, 10, 0, 0);

            FullName = new FlexEntry
            {
                Placeholder = "Your Full Name",
                Style = (Style)FromResources("FormEntry")
            };
            FullName.SetBinding(Entry.TextProperty, new Binding("PolicyInfo.PolAssrName"));
            form.Children.Add(new StackLayout
            {
                Margin = new Thickness(4),
                Children = { FormLabel("AppResources.lblInsuredName"), FullName }
            });

            MobileNo = new FlexEntry
            {
                Style = (Style)FromResources("FormEntry"),
                Keyboard = Keyboard.Telephone
            };
            MobileNo.SetBinding(Entry.PlaceholderProperty, Translate("AppResources.lblMobile"));
            MobileNo.SetBinding(Entry.TextProperty, new Binding("PolicyInfo.PolAssrMobile", BindingMode.TwoWay));
            form.Children.Add(new StackLayout
            {
                Margin = fieldMargin,
                Children = { FormLabel("AppResources.lblMobile"), MobileNo }
            });

            PObox = new FlexEntry
            {
                Style = (Style)FromResources("FormEntry"),
                Keyboard = Keyboard.Telephone
            };
            PObox.SetBinding(Entry.PlaceholderProperty, Translate("AppResources.lblPoBox"));
            PObox.SetBinding(Entry.TextProperty, new Binding("PolicyInfo.PolAssrPobox"));
            form.Children.Add(new StackLayout
            {
                Margin = fieldMargin,
                IsVisible = false,
                Children = { FormLabel("AppResources.lblPoBox"), PObox }
            });

            Email = new FlexEntry
            {
                Style = (Style)FromResources("FormEntry")
            };
            Email.SetBinding(Entry.PlaceholderProperty, Translate("AppResources.lblEmail"));
            Email.SetBinding(Entry.TextProperty, new Binding("PolicyInfo.PolAssrEmail", BindingMode.TwoWay));
            form.Children.Add(new StackLayout
            {
                Margin = fieldMargin,
                IsVisible = false,
                Children = { FormLabel("AppResources.lblEmail"), Email }
            });

            var policyFrom = CreateDatePicker();
            policyFrom.SetBinding(DatePicker.MinimumDateProperty, new Binding("MinDate"));
            policyFrom.SetBinding(DatePicker.DateProperty, new Binding("PolFmDt"));
            policyFrom.SetBinding(DatePicker.MaximumDateProperty, new Binding("MaxDate"));
            form.Children.Add(new StackLayout
            {
                Margin = fieldMargin,
                Children = { FormLabel("AppResources.lblPolicyFm"), policyFrom }
            });

            var policyTo = CreateDatePicker();
            policyTo.SetBinding(DatePicker.MinimumDateProperty, new Binding("MinDate"));
            policyTo.IsEnabled = false;
            policyTo.SetBinding(DatePicker.DateProperty, new Binding("PolToDt"));
            policyTo.SetBinding(DatePicker.MaximumDateProperty, new Binding("MaxDate"));
            form.Children.Add(new StackLayout
            {
                Margin = fieldMargin,
                Children = { FormLabel("AppResources.lblPolicyTo"), policyTo }
            });

            Address = new FlexEntry
            {
                Style = (Style)FromResources("FormEntry")
            };
            Address.SetBinding(Entry.PlaceholderProperty, Translate("AppResources.lblAddress"));
            Address.SetBinding(Entry.TextProperty, new Binding("PolicyInfo.polAssrAddr1", BindingMode.TwoWay));
            form.Children.Add(new StackLayout
            {
                Margin = fieldMargin,
                IsVisible = false,
                Children = { FormLabel("AppResources.lblAddress"), Address }
            });

            feNation = new FlexEntry
            {
                Keyboard = Keyboard.Text,
                Style = (Style)FromResources("FormEntry"),
                FontFamily = (string)FromResources("AvenirNext-Regular")
            };
            feNation.SetBinding(Entry.PlaceholderProperty, Translate("AppResources.lblNationality"));
            feNation.Focused += feNation_Focused;
            feNation.SetBinding(Entry.TextProperty, new Binding("SelectedNationality.Text", BindingMode.TwoWay));
            form.Children.Add(new StackLayout
            {
                Margin = fieldMargin,
                Children = { FormLabel("AppResources.lblNationality"), feNation }
            });

            var dateOfBirth = CreateDatePicker();
            dateOfBirth.SetBinding(DatePicker.MaximumDateProperty, new Binding("DobMaxDate"));
            dateOfBirth.SetBinding(DatePicker.MinimumDateProperty, new Binding("DobMinDate"));
            dateOfBirth.SetBinding(DatePicker.DateProperty, new Binding("PolAssrDob"));
            form.Children.Add(new StackLayout
            {
                Margin = fieldMargin,
                Children = { FormLabel("AppResources.lblDateofbirth"), dateOfBirth }
            });

            var idExpiry = CreateDatePicker();
            idExpiry.SetBinding(DatePicker.MinimumDateProperty, new Binding("QatarIDMinDate"));
            idExpiry.SetBinding(DatePicker.DateProperty, new Binding("PolAssrQidExpdt"));
            form.Children.Add(new StackLayout
            {
                Margin = fieldMargin,
                Children = { FormLabel("AppResources.lblQatarIDExpDt"), idExpiry }
            });

            feProffesion = new FlexEntry
            {
                Keyboard = Keyboard.Text,
                Style = (Style)FromResources("FormEntry"),
                FontFamily = (string)FromResources("AvenirNext-Regular")
            };
            feProffesion.SetBinding(Entry.PlaceholderProperty, Translate("AppResources.lblProffesion"));
            feProffesion.Focused += feProffesion_Focused;
            feProffesion.SetBinding(Entry.TextProperty, new Binding("SelectedProffesion.Text", BindingMode.TwoWay));
            form.Children.Add(new StackLayout
            {
                Margin = fieldMargin,
                Children = { FormLabel("AppResources.lblProffesion"), feProffesion }
            });

            var civilIdUpload = new FlexFileUpload
            {
                VerticalOptions = LayoutOptions.Center
            };
            civilIdUpload.SetBinding(FlexFileUpload.TitleProperty, Translate("AppResources.lblCivilId"));
            civilIdUpload.SetBinding(FlexFileUpload.ImgSourceProperty, new Binding("VehImg1", BindingMode.TwoWay));
            form.Children.Add(new StackLayout
            {
                Children = { FormLabel("AppResources.lblCivilId"), civilIdUpload }
            });

            var scroll = new ScrollView { Content = form };
            Grid.SetRow(scroll, 1);
            grid.Children.Add(scroll);

            var nextButton = new FlexButton
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#FF4500"),
                Style = (Style)FromResources("FormButton")
            };
            nextButton.SetBinding(Button.CommandProperty, new Binding("CmdStep3"));
            nextButton.SetBinding(Button.TextProperty, Translate("AppResources.btnNext"));
            var buttonRow = new StackLayout { Children = { nextButton } };
            Grid.SetRow(buttonRow, 2);
            grid.Children.Add(buttonRow);

            var footerRow = new StackLayout
            {
                Margin = new Thickness(0),
                Children = { new FooterNav() }
            };
            Grid.SetRow(footerRow, 3);
            grid.Children.Add(footerRow);

            Content = grid;
        }

        private static BindingBase Translate(string key)
        {
            var extension = new TranslateExtension { Text = key };
            // Runs the markup extension from code rather than XAML, passing no service provider,
            // to get a binding.
            return ((IMarkupExtension<BindingBase>)extension).ProvideValue(null);
        }

        private static object FromResources(string key)
        {
            // The ResourceDictionary indexer throws KeyNotFoundException when the key is missing.
            return Application.Current.Resources[key];
        }

        private static Label FormLabel(string key)
        {
            var label = new Label { Style = (Style)FromResources("FormLabel") };
            label.SetBinding(Label.TextProperty, Translate(key));
            return label;
        }

        private static FlexDatePicker CreateDatePicker()
        {
            // Shows the day first, and neither the day nor the month gets a leading zero.
            return new FlexDatePicker
            {
                Format = "d/M/yyyy",
                Style = (Style)FromResources("FormDatePicker")
            };
        }
    }
}
