/*
 * Builds, in code, the card that shows each product in the products list. LoadProductTemplate
 * wraps a ProductItemTemplate loader in a DataTemplate, and the list calls its LoadDataTemplate
 * for every item view. Each call builds a new tree: a background grid (gradient header, white
 * body, gradient footer) with a Frame card laid over it. The card's three rows bind to the item's
 * ProductName, GrossPremium, ProdIsChecked, ProductCovers and ProdDeductable. Cover rows come from
 * CoverItemTemplate, which hands off to the page's CreateCoverCell, and the checkbox reports to
 * the page's Product_CheckedChanged, so root must be set before the list renders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxtaDex.App.Drarovio.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PlugPan = Xamarin.Forms.PancakeView;
namespace IxtaDex.App.Drarovio.Views.Transactions
{
  public partial class TravelStep2Page : global::Xamarin.Forms.ContentPage
  {
    private sealed partial class ProductItemTemplate
    {
      /// <summary>
      /// The owning page. It must be assigned before LoadDataTemplate runs, because the checkbox
      /// handler and the cover loader both dereference it.
      /// </summary>
      internal TravelStep2Page root;
      internal object[] parentValues;

      /// <summary>
      /// The DataTemplate stores this method as a delegate and calls it once per item view, so no
      /// view object is shared between items. Bindings resolve against the item that the list
      /// assigns as BindingContext.
      /// </summary>
      internal object LoadDataTemplate()
      {
        var container = new StackLayout { Padding = new Thickness(5) };

        var outerGrid = new Grid
        {
          HorizontalOptions = LayoutOptions.FillAndExpand,
          WidthRequest = 320,
          Margin = new Thickness(5, 0, 0, 0)
        };

        // Fixed background rows of 110 and 100 with a star row between them, so the white body
        // takes whatever height is left.
        var backgroundGrid = new Grid
        {
          RowSpacing = 0,
          ColumnSpacing = 0,
          RowDefinitions =
          {
            new RowDefinition { Height = new GridLength(110) },
            new RowDefinition { Height = GridLength.Star },
            new RowDefinition { Height = new GridLength(100) }
          }
        };
        Grid.SetRow(backgroundGrid, 0);

        var headerPanel = new PlugPan.PancakeView
        {
          CornerRadius = new CornerRadius(10, 10, 0, 0),
          BackgroundGradientStartPoint = new Point(0, 0),
          BackgroundGradientEndPoint = new Point(1, 0),
          BackgroundGradientStops = new PlugPan.GradientStopCollection
          {
            new PlugPan.GradientStop { Color = Color.FromHex("#0082D8"), Offset = 0f },
            new PlugPan.GradientStop { Color = Color.FromHex("#1F92D3"), Offset = 0.5f },
            new PlugPan.GradientStop { Color = Color.FromHex("#0F7AB2"), Offset = 1f }
          }
        };
        Grid.SetRow(headerPanel, 0);
        backgroundGrid.Children.Add(headerPanel);

        var bodyPanel = new StackLayout
        {
          HeightRequest = 350,
          BackgroundColor = Color.White,
          Margin = new Thickness(0)
        };
        Grid.SetRow(bodyPanel, 1);
        backgroundGrid.Children.Add(bodyPanel);

        // The negative top margin pulls the footer 20 units up over the body row. Its stops reuse
        // the header's colours at mirrored offsets, so its gradient runs the opposite way.
        var footerPanel = new PlugPan.PancakeView
        {
          CornerRadius = new CornerRadius(0, 0, 5, 5),
          Margin = new Thickness(0, -20, 0, 0),
          BackgroundGradientStartPoint = new Point(0, 0),
          BackgroundGradientEndPoint = new Point(1, 0),
          BackgroundGradientStops = new PlugPan.GradientStopCollection
          {
            new PlugPan.GradientStop { Color = Color.FromHex("#0082D8"), Offset = 1f },
            new PlugPan.GradientStop { Color = Color.FromHex("#1F92D3"), Offset = 0.5f },
            new PlugPan.GradientStop { Color = Color.FromHex("#0F7AB2"), Offset = 0f }
          }
        };
        Grid.SetRow(footerPanel, 2);
        backgroundGrid.Children.Add(footerPanel);

        outerGrid.Children.Add(backgroundGrid);

        // Zero padding lets cardGrid fill the frame edge to edge.
        var card = new Frame
        {
          Padding = new Thickness(0),
          Margin = new Thickness(10, 30, 10, 10)
        };
        Grid.SetRow(card, 0);

        // Fixed card rows: 100 + 280 + 80 = 460 units, no matter how many covers the item has; the
        // cover list scrolls inside its 280.
        var cardGrid = new Grid
        {
          ColumnSpacing = 0,
          RowSpacing = 0,
          RowDefinitions =
          {
            new RowDefinition { Height = new GridLength(100) },
            new RowDefinition { Height = new GridLength(280) },
            new RowDefinition { Height = new GridLength(80) }
          }
        };

        // Product header: name, premium and select box
        var headerRow = new StackLayout { BackgroundColor = Color.FromHex("#F7F7F7") };
        Grid.SetRow(headerRow, 0);

        var headerContent = new StackLayout
        {
          Orientation = StackOrientation.Horizontal,
          HorizontalOptions = LayoutOptions.End,
          VerticalOptions = LayoutOptions.CenterAndExpand
        };

        var productInfo = new StackLayout
        {
          VerticalOptions = LayoutOptions.CenterAndExpand,
          HorizontalOptions = LayoutOptions.StartAndExpand,
          Margin = new Thickness(10, 0, 20, 0),
          Padding = new Thickness(0),
          Spacing = 0
        };

        var productNameLabel = new Label
        {
          FontSize = 14,
          TextColor = Color.FromHex("#0084C3"),
          FontAttributes = FontAttributes.Bold,
          TextTransform = TextTransform.Uppercase,
          HorizontalOptions = LayoutOptions.FillAndExpand
        };
        productNameLabel.SetBinding(Label.TextProperty, "ProductName");
        productNameLabel.SetDynamicResource(Label.FontFamilyProperty, "AvenirNext-Bold");
        productInfo.Children.Add(productNameLabel);

        var premiumLabel = new Label
        {
          StyleId = "ProdPrem",
          FontAttributes = FontAttributes.Bold,
          FontSize = 20,
          TextColor = Color.FromHex("#7B7B7B"),
          HorizontalTextAlignment = TextAlignment.End,
          HorizontalOptions = LayoutOptions.EndAndExpand
        };
        premiumLabel.SetDynamicResource(Label.FontFamilyProperty, "AvenirNext-Bold");
        // A fixed prefix span plus a bound span, so only the amount follows GrossPremium and the
        // prefix stays constant.
        var premiumText = new FormattedString();
        premiumText.Spans.Add(new Span { Text = "QAR " });
        var premiumSpan = new Span();
        premiumSpan.SetBinding(Span.TextProperty, "GrossPremium");
        premiumText.Spans.Add(premiumSpan);
        premiumLabel.FormattedText = premiumText;
        productInfo.Children.Add(premiumLabel);

        headerContent.Children.Add(productInfo);

        // Fixes the select box width at 120, leaving the rest of the header row to the name and
        // premium.
        var selectHolder = new StackLayout { WidthRequest = 120 };

        var selectFrame = new Frame
        {
          BackgroundColor = Color.FromHex("#47B401"),
          CornerRadius = 10f,
          Margin = new Thickness(4),
          HeightRequest = 35,
          Padding = new Thickness(0)
        };

        var selectContent = new StackLayout
        {
          Orientation = StackOrientation.Horizontal,
          Padding = new Thickness(10, 0, 10, 0)
        };

        var selectLabel = new Label
        {
          TextColor = Color.White,
          FontSize = 12,
          VerticalTextAlignment = TextAlignment.Center
        };
        // The translate extension is cast and its ProvideValue called directly with no service
        // provider. The BindingBase it returns becomes the label's binding, so the text comes from
        // the resource key, not the item.
        selectLabel.SetBinding(Label.TextProperty,
          ((IMarkupExtension<BindingBase>) new TranslateExtension { Text = "AppResources.lblSelect" }).ProvideValue(null));
        selectContent.Children.Add(selectLabel);

        var productCheckBox = new CheckBox
        {
          IsVisible = true,
          Color = Color.White,
          StyleClass = new List<string> { "highlight" },
          HorizontalOptions = LayoutOptions.End
        };
        productCheckBox.SetBinding(CheckBox.IsCheckedProperty, "ProdIsChecked");
        // A page handler is attached to every created checkbox. CheckedChanged fires whenever
        // IsChecked changes, which includes the binding setting it to true when the view is
        // created, not only a user tap.
        productCheckBox.CheckedChanged += root.Product_CheckedChanged;
        selectContent.Children.Add(productCheckBox);

        selectFrame.Content = selectContent;
        selectHolder.Children.Add(selectFrame);
        headerContent.Children.Add(selectHolder);
        headerRow.Children.Add(headerContent);
        cardGrid.Children.Add(headerRow);

        // Covers of the product
        var coverPanel = new StackLayout { BackgroundColor = Color.White };
        Grid.SetRow(coverPanel, 1);

        var coverList = new ListView
        {
          Margin = new Thickness(0),
          SeparatorVisibility = SeparatorVisibility.None
        };
        // Each product item supplies its own cover collection; the inner list binds to it through
        // the inherited BindingContext.
        coverList.SetBinding(ListView.ItemsSourceProperty, "ProductCovers");

        var coverTemplateLoader = new CoverItemTemplate { root = root };
        var coverTemplate = new DataTemplate(coverTemplateLoader.LoadDataTemplate);
        // This is assigned after the DataTemplate is built but before it renders anything, because
        // the template only calls the loader later. The card's own views go first, then the
        // page-level values.
        coverTemplateLoader.parentValues = new object[] { coverTemplate, coverList, coverPanel, cardGrid, card, outerGrid, container }
          .Concat(parentValues)
          .ToArray();
        coverList.ItemTemplate = coverTemplate;

        coverPanel.Children.Add(coverList);
        cardGrid.Children.Add(coverPanel);

        // Deductible
        var deductiblePanel = new StackLayout
        {
          BackgroundColor = Color.FromHex("#F7F7F7"),
          VerticalOptions = LayoutOptions.Fill
        };
        Grid.SetRow(deductiblePanel, 2);

        var deductibleRow = new StackLayout
        {
          Padding = new Thickness(0),
          Margin = new Thickness(25, 10, 20, 0),
          Orientation = StackOrientation.Horizontal,
          VerticalOptions = LayoutOptions.Center
        };

        var deductibleCaption = new Label
        {
          FontSize = 15,
          FontAttributes = FontAttributes.Bold,
          TextColor = Color.Black,
          HorizontalTextAlignment = TextAlignment.Start,
          VerticalTextAlignment = TextAlignment.Center
        };
        deductibleCaption.SetDynamicResource(Label.FontFamilyProperty, "AvenirNext-Bold");
        deductibleCaption.SetBinding(Label.TextProperty,
          ((IMarkupExtension<BindingBase>) new TranslateExtension { Text = "AppResources.lblDeductible" }).ProvideValue(null));
        deductibleRow.Children.Add(deductibleCaption);

        var deductibleValue = new Label
        {
          FontSize = 16,
          TextTransform = TextTransform.Uppercase,
          TextColor = Color.Black,
          HorizontalTextAlignment = TextAlignment.End,
          Margin = new Thickness(0, 0, 0, 0),
          HorizontalOptions = LayoutOptions.FillAndExpand,
          VerticalTextAlignment = TextAlignment.Center
        };
        deductibleValue.SetDynamicResource(Label.FontFamilyProperty, "AvenirNext-Bold");
        // The path is spelled ProdDeductable and must match the item property exactly, or the
        // label stays empty.
        deductibleValue.SetBinding(Label.TextProperty, "ProdDeductable");
        deductibleRow.Children.Add(deductibleValue);

        deductiblePanel.Children.Add(deductibleRow);
        cardGrid.Children.Add(deductiblePanel);

        // Assembly runs inside-out, from grid into card, card into outerGrid and outerGrid into
        // container, and the container is the view the list shows.
        card.Content = cardGrid;
        outerGrid.Children.Add(card);
        container.Children.Add(outerGrid);
        return container;
      }
    }

    /// <summary>
    /// Loader for one cover row. It holds the page so the cell layout can come from
    /// CreateCoverCell.
    /// </summary>
    private sealed class CoverItemTemplate
    {
      internal TravelStep2Page root;
      internal object[] parentValues;

      internal object LoadDataTemplate()
      {
        // Each call returns a new cell from the page, once per cover item the inner list displays.
        return root.CreateCoverCell();
      }
    }

    /// <summary>
    /// The product card, with its select box and cover list, as the item template of the products
    /// list.
    /// </summary>
    private DataTemplate LoadProductTemplate()
    {
      // The page sets itself as root so item views can reach its handler and cover cell factory.
      var loader = new ProductItemTemplate { root = this };
      var template = new DataTemplate(loader.LoadDataTemplate);
      // The outermost context: this template, the products list and the page, which every nested
      // loader appends after its own views.
      loader.parentValues = new object[] { template, ClvSchemeProducts, this };
      return template;
    }
  }
}
