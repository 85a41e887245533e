/*
 * Builds, in code, the list cell for a cover option as a horizontal row. The row holds a bold
 * description, a grey upper-case display text pushed toward the right, and a checkbox. The labels
 * bind to CvrDesc and CvrDisplayText on the row's item. The checkbox binds its enabled state to
 * CvrIsEnabled and its ticked state two-way to SelectedYn. Font families come from resource
 * lookups, trying the page first and then the application.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxtaDex.App.Drarovio.Models;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.Shared.Models;
namespace IxtaDex.App.Drarovio.Views.Transactions
{
    public partial class TravelStep2Page : ContentPage
    {
        /// <summary>
        /// Returns null when neither dictionary holds the key, so the string cast gives a null
        /// FontFamily rather than throwing.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        private ViewCell CreateCoverCell()
        {
            var coverLayout = new StackLayout
            {
                Padding = new Thickness(0),
                Margin = new Thickness(22, 0, 12, 0),
                Orientation = StackOrientation.Horizontal
            };

            var descriptionLabel = new Label
            {
                FontSize = 15,
                FontFamily = (string)FindStaticResource("AvenirNext-Bold"),
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            descriptionLabel.SetBinding(Label.TextProperty, "CvrDesc");
            coverLayout.Children.Add(descriptionLabel);

            // FillAndExpand lets this label take the width the other two children leave, so end
            // alignment places its text beside the checkbox.
            var displayTextLabel = new Label
            {
                FontSize = 10,
                FontFamily = (string)FindStaticResource("AvenirNext-Regular"),
                TextTransform = TextTransform.Uppercase,
                TextColor = Color.FromHex("#797979"),
                HorizontalTextAlignment = TextAlignment.End,
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            displayTextLabel.SetBinding(Label.TextProperty, "CvrDisplayText");
            coverLayout.Children.Add(displayTextLabel);

            var coverCheckBox = new CheckBox
            {
                Color = Color.FromHex("#027CC5"),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            // The handler is attached before the bindings, so it also runs when SelectedYn first
            // sets IsChecked from the item, not only on user taps.
            coverCheckBox.CheckedChanged += OnCoverCheckBoxCheckedChanged;
            coverCheckBox.SetBinding(VisualElement.IsEnabledProperty, "CvrIsEnabled");
            // TwoWay writes each tick or untick back to SelectedYn on the bound item.
            coverCheckBox.SetBinding(CheckBox.IsCheckedProperty, "SelectedYn", BindingMode.TwoWay);
            coverLayout.Children.Add(coverCheckBox);

            return new ViewCell { View = coverLayout };
        }
    }
}
