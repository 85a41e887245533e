/*
 * Builds the views for a quote summary in code. Each section is a bold header label bound to
 * SectionName, placed in an expanded Expander inside a transparent rounded Frame. The Expander's
 * body is a StackLayout whose rows are generated from the bound Summary collection.
 * FindStaticResource supplies the header's font family.
 */
namespace IxtaDex.App.Drarovio.Views.Transactions
{
    using Abs.Controls;
    using Xamarin.Forms;

    public partial class MotorSummaryPage : ContentPage
    {
        /// <summary>
        /// Each call builds a new view tree. Its bindings resolve against whatever BindingContext
        /// the returned layout receives.
        /// </summary>
        private object LoadQuoteSectionView()
        {
            var sectionLabel = new FlexLabel
            {
                TextColor = Color.FromRgb(204, 75, 80),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 10, 0, 15),
                FontSize = 17
            };
            sectionLabel.SetBinding(Label.TextProperty, "SectionName");
            // FindStaticResource returns null when the key is missing or its value is not a
            // string.
            sectionLabel.FontFamily = FindStaticResource("AvenirNext-Bold");

            var sectionExpander = new Expander
            {
                IsExpanded = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Header = sectionLabel,
                ContentTemplate = new DataTemplate(LoadQuoteSummaryView)
            };

            var sectionFrame = new Frame
            {
                CornerRadius = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                MinimumHeightRequest = 60,
                VerticalOptions = LayoutOptions.Center,
                HasShadow = false,
                IsClippedToBounds = true,
                Margin = new Thickness(15, 5, 10, 10),
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
                Content = sectionExpander
            };

            var sectionLayout = new StackLayout
            {
                Margin = new Thickness(0)
            };
            sectionLayout.Children.Add(sectionFrame);
            return sectionLayout;
        }

        private object LoadQuoteSummaryView()
        {
            var summaryLayout = new StackLayout
            {
                Margin = new Thickness(0, 10, 10, 10)
            };
            // The path is relative to the section's BindingContext, so each section lists its own
            // Summary items.
            summaryLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Summary", BindingMode.TwoWay);
            // LoadSummaryItemTemplate draws each summary row.
            BindableLayout.SetItemTemplate(summaryLayout, new DataTemplate(LoadSummaryItemTemplate));

            var containerLayout = new StackLayout
            {
                Padding = new Thickness(0)
            };
            containerLayout.Children.Add(summaryLayout);
            return containerLayout;
        }

        private string FindStaticResource(string key)
        {
            object value;
            // The page's own dictionary is checked first, so a page-level key shadows an
            // application-level key with the same name.
            if (Resources.TryGetValue(key, out value))
            {
                return value as string;
            }

            // Guards against there being no current application before reading its resources.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as string;
            }

            return null;
        }
    }
}
