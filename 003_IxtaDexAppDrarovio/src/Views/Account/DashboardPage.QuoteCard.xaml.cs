/*
 * Builds, in code, the view for one quote card in a DashboardPage item template. The view is a
 * StackLayout holding a rounded, shadowed, red-gradient PancakeView, whose two-column grid puts a
 * dark stripe on the left and, on the right, two labels and a button. The label and button texts
 * bind to the item's DaRefNo, DaActionMsg and DabtnText, so they show values only under a binding
 * context with those properties. Button clicks go to the owning page's View_ClickedAsync, with
 * DaPoluid bound as the button's command parameter, so root must be assigned before
 * LoadDataTemplate runs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Abs.Controls;
using IxtaDex.App.Drarovio.Views;
using IxtaDex.App.Drarovio.PartialViews;
using IxtaDex.App.Drarovio.Helpers;

namespace IxtaDex.App.Drarovio.Views.Account
{
    public partial class DashboardPage : ContentPage
    {
        private sealed partial class QuoteCardItemTemplate
        {
            /// <summary>
            /// Page that receives the button's Clicked events; it is dereferenced while the view is
            /// built, so a null root throws NullReferenceException there.
            /// </summary>
            internal DashboardPage root;

            /// <summary>
            /// Creates a new, separate view tree on every call and returns its outer StackLayout
            /// typed as object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var container = new StackLayout
                {
                    HeightRequest = 110
                };

                // With the start point at (1,0) and the end point at (0,0), offsets run from the
                // right edge leftwards: it is solid lighter red over the rightmost 20 percent,
                // then shades to dark red at the left edge.
                var gradientStops = new Xamarin.Forms.PancakeView.GradientStopCollection();
                gradientStops.Add(new Xamarin.Forms.PancakeView.GradientStop
                {
                    Color = Color.FromRgb(159, 0, 0),
                    Offset = 1f
                });
                gradientStops.Add(new Xamarin.Forms.PancakeView.GradientStop
                {
                    Color = Color.FromRgb(239, 78, 78),
                    Offset = 0.2f
                });

                var card = new Xamarin.Forms.PancakeView.PancakeView
                {
                    BackgroundGradientStartPoint = new Point(1, 0),
                    BackgroundGradientEndPoint = new Point(0, 0),
                    CornerRadius = new CornerRadius(5),
                    HeightRequest = 120,
                    WidthRequest = 200,
                    Margin = new Thickness(10, 0, 10, 2),
                    Padding = new Thickness(0),
                    BackgroundGradientStops = gradientStops,
                    Shadow = new Xamarin.Forms.PancakeView.DropShadow
                    {
                        Color = Color.Black,
                        Offset = new Point(10, 10)
                    }
                };

                var cardContent = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Fill
                };

                var grid = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // A fixed 25-unit first column for the stripe; the star column takes all remaining
                // width for the details.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var stripe = new Xamarin.Forms.PancakeView.PancakeView
                {
                    Margin = new Thickness(0),
                    WidthRequest = 30,
                    CornerRadius = new CornerRadius(0, 0, 0, 0),
                    BackgroundColor = Color.FromRgb(116, 0, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // Row and column are attached properties that the grid reads when laying out, so
                // they are set before the child is added.
                Grid.SetRow(stripe, 0);
                Grid.SetColumn(stripe, 0);
                grid.Children.Add(stripe);

                var details = new StackLayout
                {
                    Margin = new Thickness(10),
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetRow(details, 0);
                Grid.SetColumn(details, 1);

                var refNoLabel = new Label
                {
                    TextColor = Color.White,
                    FontSize = 10,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // Resolved against the BindingContext inherited from the templated item, not
                // against the page.
                refNoLabel.SetBinding(Label.TextProperty, "DaRefNo");
                // The font comes from the resource key at runtime; the label keeps its default
                // font until that key resolves and follows later changes to it.
                refNoLabel.SetDynamicResource(Label.FontFamilyProperty, "AvenirNext-Regular");
                details.Children.Add(refNoLabel);

                var actionMsgLabel = new Label
                {
                    TextColor = Color.White,
                    FontSize = 12,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                actionMsgLabel.SetBinding(Label.TextProperty, "DaActionMsg");
                actionMsgLabel.SetDynamicResource(Label.FontFamilyProperty, "AvenirNext-Regular");
                details.Children.Add(actionMsgLabel);

                var actionButton = new FlexButton
                {
                    BackgroundColor = Color.White,
                    WidthRequest = 80,
                    HeightRequest = 25
                };
                actionButton.SetBinding(Button.TextProperty, "DabtnText");
                // Subscribed once per created button, so every card's button calls the same page
                // handler.
                actionButton.Clicked += root.View_ClickedAsync;
                // Binds the item's DaPoluid to the button that the click handler receives as
                // sender.
                actionButton.SetBinding(Button.CommandParameterProperty, "DaPoluid");
                actionButton.SetDynamicResource(Button.FontFamilyProperty, "AvenirNext-Regular");
                // The literal types match the properties: FontSize takes a double, while
                // CornerRadius takes an int.
                actionButton.SetValue(Button.FontSizeProperty, 10d);
                actionButton.SetValue(Button.PaddingProperty, new Thickness(3));
                actionButton.SetValue(Button.CornerRadiusProperty, 10);
                details.Children.Add(actionButton);

                // The stripe was added to the grid first, so the details sit above it in drawing
                // order.
                grid.Children.Add(details);
                cardContent.Children.Add(grid);
                card.Content = cardContent;
                container.Children.Add(card);
                return container;
            }
        }
    }
}
