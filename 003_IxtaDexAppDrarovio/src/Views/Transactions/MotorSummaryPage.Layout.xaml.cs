/*
 * Builds the motor quote summary page in code as a four-row grid: a title bar, a quote header with
 * edit, pay, refer and renew actions, a scrolling list of quote sections, and a footer. Displayed
 * values come from bindings on the page's binding context.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Sharpnado.Shades;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.PartialViews;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
	public partial class MotorSummaryPage : ContentPage
	{
		private CollectionView ClvQuoteSummary;

		private void InitializeComponent()
		{
			this.SetBinding(VisualElement.FlowDirectionProperty, "CustFlowDir");
			NavigationPage.SetTitleView(this, new HeaderNav());

			var mainGrid = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(200) });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(65) });

			// Title bar
			var titleLabel = new Label
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				Margin = new Thickness(0, 0, 0, 0),
				Padding = new Thickness(5),
				TextTransform = TextTransform.Uppercase,
				TextColor = Color.FromHex("#097BC4"),
				FontSize = 17,
				FontAttributes = FontAttributes.Bold,
				FontFamily = FontResource("AvenirNext-DemiBold")
			};
			titleLabel.SetBinding(Label.TextProperty, Translate("MotorPolicyStep1.pgTitleSummary"));

			var titleLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HeightRequest = 35,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(0),
				BackgroundColor = Color.White
			};
			titleLayout.Children.Add(titleLabel);
			titleLayout.Children.Add(new Image
			{
				Source = ImageSource.FromFile("Product_Motor.png"),
				HeightRequest = 30,
				Margin = new Thickness(20, 0, 20, 0)
			});
			Grid.SetRow(titleLayout, 0);
			mainGrid.Children.Add(titleLayout);

			// Quote header
			var quoteNoCaption = new Label
			{
				FontSize = 15,
				TextColor = Color.FromHex("#787A79"),
				FontAttributes = FontAttributes.Bold,
				FontFamily = FontResource("AvenirNext-DemiBold")
			};
			quoteNoCaption.SetBinding(Label.TextProperty, Translate("AppResources.lblQuoteNo"));

			var quoteNoValue = new Label
			{
				FontSize = 17,
				TextColor = Color.FromHex("#057AC9"),
				FontAttributes = FontAttributes.Bold,
				FontFamily = FontResource("AvenirNext-DemiBold")
			};
			quoteNoValue.SetBinding(Label.TextProperty, "PolicyInfo.PolQuotNo");

			var quoteNoLayout = new StackLayout { Orientation = StackOrientation.Vertical };
			quoteNoLayout.Children.Add(quoteNoCaption);
			quoteNoLayout.Children.Add(quoteNoValue);
			Grid.SetRow(quoteNoLayout, 0);
			Grid.SetColumn(quoteNoLayout, 0);

			var premiumCaption = new Label
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
				HorizontalTextAlignment = TextAlignment.End,
				FontSize = 15,
				TextColor = Color.FromHex("#787A79"),
				FontAttributes = FontAttributes.Bold,
				FontFamily = FontResource("AvenirNext-DemiBold")
			};
			premiumCaption.SetBinding(Label.TextProperty, Translate("AppResources.lblPremium"));

			var premiumSpan = new Span();
			premiumSpan.SetBinding(Span.TextProperty, "PolNetPremium");
			var premiumText = new FormattedString();
			premiumText.Spans.Add(new Span { Text = " QAR " });
			premiumText.Spans.Add(premiumSpan);

			var premiumValue = new Label
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
				HorizontalTextAlignment = TextAlignment.End,
				FontSize = 19,
				TextColor = Color.FromHex("#009D00"),
				FontAttributes = FontAttributes.Bold,
				FontFamily = FontResource("AvenirNext-DemiBold"),
				FormattedText = premiumText
			};

			var premiumLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Margin = new Thickness(0, 0, 20, 10)
			};
			premiumLayout.Children.Add(premiumCaption);
			premiumLayout.Children.Add(premiumValue);
			Grid.SetRow(premiumLayout, 0);
			Grid.SetColumn(premiumLayout, 1);

			var approvalPendingLabel = new Label
			{
				Margin = new Thickness(5, 10, 10, 10),
				FontSize = 15,
				TextColor = Color.Red,
				FontAttributes = FontAttributes.Bold,
				FontFamily = FontResource("AvenirNext-DemiBold")
			};
			approvalPendingLabel.SetBinding(Label.TextProperty, Translate("AppResources.Approvalpending"));

			var referTextLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Center
			};
			referTextLayout.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleReferText");
			referTextLayout.Children.Add(approvalPendingLabel);
			Grid.SetRow(referTextLayout, 1);
			Grid.SetColumnSpan(referTextLayout, 2);

			// Edit button
			var editButton = new Button
			{
				WidthRequest = 80,
				HeightRequest = 40,
				VerticalOptions = LayoutOptions.Center,
				BackgroundColor = Color.FromHex("#007FC7"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				CornerRadius = 13,
				TextColor = Color.White,
				FontFamily = FontResource("AvenirNext-Bold"),
				FontSize = 13
			};
			editButton.SetBinding(Button.CommandProperty, "CmdStepEdit");
			editButton.SetBinding(Button.TextProperty, Translate("AppResources.btnEdit"));

			var editShadow = new Shadows
			{
				CornerRadius = 30,
				Margin = new Thickness(5, 0, 20, 0),
				Shades = CreateShade(0.2),
				WidthRequest = 100,
				HorizontalOptions = LayoutOptions.Start,
				Content = editButton
			};
			editShadow.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleEdit");
			Grid.SetRow(editShadow, 1);
			Grid.SetColumn(editShadow, 0);

			// Proceed to pay and refer buttons
			var proceedPayButton = new Button
			{
				WidthRequest = 150,
				HeightRequest = 40,
				VerticalOptions = LayoutOptions.Center,
				BackgroundColor = Color.FromHex("#FF4500"),
				HorizontalOptions = LayoutOptions.EndAndExpand,
				CornerRadius = 15,
				TextColor = Color.White,
				FontFamily = FontResource("AvenirNext-Bold"),
				FontSize = 13
			};
			proceedPayButton.SetBinding(Button.CommandProperty, "CmdProceedPay");
			proceedPayButton.SetBinding(Button.TextProperty, Translate("AppResources.btnProceedPay"));

			var proceedPayShadow = new Shadows
			{
				CornerRadius = 30,
				Margin = new Thickness(5, 0, 10, 0),
				Shades = CreateShade(0.2),
				Content = proceedPayButton
			};
			proceedPayShadow.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleProceedtoPay");

			var referButton = new Button
			{
				WidthRequest = 150,
				HeightRequest = 40,
				VerticalOptions = LayoutOptions.Center,
				BackgroundColor = Color.FromHex("#FF4500"),
				HorizontalOptions = LayoutOptions.EndAndExpand,
				CornerRadius = 15,
				TextColor = Color.White,
				FontFamily = FontResource("AvenirNext-Bold"),
				FontSize = 13
			};
			referButton.SetBinding(Button.CommandProperty, "CmdReferSubmit");
			referButton.SetBinding(Button.TextProperty, Translate("AppResources.Submit"));

			var referShadow = new Shadows
			{
				CornerRadius = 30,
				Margin = new Thickness(5, 0, 10, 0),
				Shades = CreateShade(0.2),
				Content = referButton
			};
			referShadow.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleRefer");

			var actionLayout = new StackLayout();
			actionLayout.Children.Add(proceedPayShadow);
			actionLayout.Children.Add(referShadow);
			Grid.SetRow(actionLayout, 1);
			Grid.SetColumn(actionLayout, 1);

			// Terms agreement
			var termsCheckBox = new CheckBox
			{
				Color = Color.FromHex("#007CCC"),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				MinimumHeightRequest = 100,
				Scale = 1.2
			};
			termsCheckBox.SetBinding(CheckBox.IsCheckedProperty, "varagreeterms");
			termsCheckBox.CheckedChanged += CheckBox_CheckedChanged;

			var termsLabel = new Label
			{
				FontFamily = FontResource("AvenirNext-Regular"),
				FontSize = 14,
				VerticalTextAlignment = TextAlignment.Center
			};
			termsLabel.SetBinding(Label.TextProperty, Translate("AppResources.chkTextTerms"));

			var termsLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Center
			};
			termsLayout.Children.Add(termsCheckBox);
			termsLayout.Children.Add(termsLabel);
			Grid.SetRow(termsLayout, 2);
			Grid.SetColumnSpan(termsLayout, 2);

			var quoteGrid = new Grid { RowSpacing = 10, ColumnSpacing = 5 };
			quoteGrid.Children.Add(quoteNoLayout);
			quoteGrid.Children.Add(premiumLayout);
			quoteGrid.Children.Add(referTextLayout);
			quoteGrid.Children.Add(editShadow);
			quoteGrid.Children.Add(actionLayout);
			quoteGrid.Children.Add(termsLayout);

			var quoteLayout = new StackLayout { Padding = new Thickness(20) };
			quoteLayout.SetBinding(VisualElement.IsVisibleProperty, "btnvisible");
			quoteLayout.Children.Add(quoteGrid);

			// Renew button
			var renewButton = new Button
			{
				BackgroundColor = Color.FromHex("#007FC7"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				CornerRadius = 15,
				TextColor = Color.White,
				FontFamily = FontResource("AvenirNext-Bold"),
				FontSize = 15
			};
			renewButton.SetBinding(Button.CommandProperty, "CmdStepRenew");
			renewButton.SetBinding(Button.TextProperty, Translate("AppResources.btnRenew"));

			var renewShadow = new Shadows
			{
				CornerRadius = 30,
				Margin = new Thickness(10),
				Shades = CreateShade(0.5),
				Content = renewButton
			};
			Grid.SetColumn(renewShadow, 0);

			var renewGrid = new Grid
			{
				HeightRequest = 100,
				HorizontalOptions = LayoutOptions.Center
			};
			renewGrid.Children.Add(renewShadow);

			var renewLayout = new StackLayout();
			renewLayout.SetBinding(VisualElement.IsVisibleProperty, "btnRenewvisible");
			renewLayout.Children.Add(renewGrid);

			var headerLayout = new StackLayout { BackgroundColor = Color.FromHex("#E1EBF7") };
			headerLayout.Children.Add(quoteLayout);
			headerLayout.Children.Add(renewLayout);
			Grid.SetRow(headerLayout, 1);
			mainGrid.Children.Add(headerLayout);

			// Quote summary list
			ClvQuoteSummary = new CollectionView
			{
				Margin = new Thickness(15),
				StyleId = "ClvQuoteSummary"
			};
			ClvQuoteSummary.SetBinding(ItemsView.ItemsSourceProperty, "QuoteSummary");

			var summaryScroll = new ScrollView { Content = ClvQuoteSummary };

			var summaryLayout = new StackLayout
			{
				BackgroundColor = Color.FromHex("#F5F5F5"),
				Margin = new Thickness(0),
				Padding = new Thickness(0)
			};
			summaryLayout.Children.Add(summaryScroll);
			Grid.SetRow(summaryLayout, 2);

			var templateLoader = new QuoteSummaryItemTemplate { root = this };
			var quoteSummaryTemplate = new DataTemplate(templateLoader.LoadDataTemplate);
			templateLoader.parentValues = new object[] { quoteSummaryTemplate, ClvQuoteSummary, summaryScroll, summaryLayout, mainGrid, this };
			ClvQuoteSummary.ItemTemplate = quoteSummaryTemplate;

			mainGrid.Children.Add(summaryLayout);

			// Footer
			var footerLayout = new StackLayout { BackgroundColor = Color.White };
			footerLayout.Children.Add(new FooterNav());
			Grid.SetRow(footerLayout, 3);
			mainGrid.Children.Add(footerLayout);

			Content = mainGrid;
		}

		/// <summary>
		/// Localized texts arrive as bindings from the translate extension.
		/// </summary>
		private static BindingBase Translate(string key)
		{
			return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);
		}

		private static string FontResource(string key)
		{
			// The cast throws if the resource is not a string.
			return (string)Application.Current.Resources[key];
		}

		private sealed class QuoteSummaryItemTemplate
		{
			internal MotorSummaryPage root;
			internal object[] parentValues;

			/// <summary>
			/// Each item view comes from the page, so root must be set before the list renders.
			/// </summary>
			internal object LoadDataTemplate()
			{
				return root.LoadQuoteSectionView();
			}
		}

		private static IEnumerable<Shade> CreateShade(double opacity)
		{
			// One gray shade, 10 points down; only opacity varies.
			return new ReadOnlyCollection<Shade>(new[]
			{
				new Shade
				{
					Offset = new Point(0, 10),
					Opacity = opacity,
					Color = Color.Gray
				}
			});
		}
	}
}
