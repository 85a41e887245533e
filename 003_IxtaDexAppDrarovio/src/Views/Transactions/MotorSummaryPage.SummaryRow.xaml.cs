/*
 * Builds in code the view for one summary row: a stack holding a one-row grid, with a bold grey
 * caption bound to "Caption" on the left and a blue value bound to "Value" on the right. Font
 * families are looked up by key, first in the page's resources and then in the application's.
 */
using Abs.Controls;
using Xamarin.Forms;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    public partial class MotorSummaryPage : ContentPage
    {
        /// <summary>
        /// Each call builds a new view tree, so rows never share controls.
        /// </summary>
        private object LoadSummaryItemTemplate()
        {
            var rowLayout = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 5)
            };

            var grid = new Grid
            {
                ColumnSpacing = 20
            };
            // No column definitions are added; the grid creates columns 0 and 1 from the
            // children's column indexes.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            var captionLabel = new FlexLabel();
            captionLabel.SetBinding(Label.TextProperty, "Caption");
            Grid.SetColumn(captionLabel, 0);
            Grid.SetRow(captionLabel, 0);
            Grid.SetColumnSpan(captionLabel, 1);
            captionLabel.FontAttributes = FontAttributes.Bold;
            captionLabel.FontSize = 14;
            captionLabel.TextColor = Color.FromHex("#727272");
            captionLabel.HorizontalTextAlignment = TextAlignment.Start;
            // If neither dictionary has the key, the null result leaves the label on the default
            // font.
            captionLabel.FontFamily = (string)FindResource("AvenirNext-Bold");
            grid.Children.Add(captionLabel);

            var valueLabel = new FlexLabel();
            valueLabel.SetBinding(Label.TextProperty, "Value");
            Grid.SetColumn(valueLabel, 1);
            Grid.SetRow(valueLabel, 0);
            Grid.SetColumnSpan(valueLabel, 1);
            valueLabel.LineHeight = 1.5;
            valueLabel.HorizontalTextAlignment = TextAlignment.End;
            valueLabel.FontFamily = (string)FindResource("AvenirNext-Regular");
            valueLabel.FontSize = 14;
            valueLabel.TextColor = Color.FromHex("#007CD3");
            grid.Children.Add(valueLabel);

            rowLayout.Children.Add(grid);
            return rowLayout;
        }

        /// <summary>
        /// A page resource wins over an application resource with the same key.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
