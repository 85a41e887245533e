/*
 * Builds in code, on each call, a fresh card view for one passenger record whose binding context
 * is that passenger's item. The card is a shadowed, rounded frame holding a grid of nine sections
 * stacked by row index: header, name, ID number, birth date with age, relationship, nationality,
 * passport number, ID upload and a save button. Inputs bind to the item's properties, and label
 * and placeholder texts come from bindings built by Translate. The save button finds the enclosing
 * TravelStep4Page and runs its binding context's CmdNavPasNext with the passenger item as the
 * parameter.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using Abs.Controls;
using IxtaDex.App.Drarovio.Behaviors;
using IxtaDex.App.Drarovio.Helpers;
using Sharpnado.Shades;
using Xamarin.Forms.Internals;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    public partial class TravelStep4Page : ContentPage
    {
        private sealed partial class PassengerItemTemplate
        {
            /// <summary>
            /// Returns the root StackLayout of a new card. Every call creates new controls and a
            /// new validator, so cards never share control state; all data reaches them through
            /// bindings against whatever item becomes the root's binding context.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Created first because the same instance has two uses: it is attached to the name
                // entry and, at the end, registered by name in the root's name scope.
                var reqPassengerName = new RequiredValidatorBehavior();

                // Header: traveller number and validity mark
                var travellerLabel = new Label
                {
                    Padding = new Thickness(0),
                    FontSize = 20,
                    Margin = new Thickness(0),
                    TextColor = Color.FromHex("#0F7BAC")
                };
                // A dynamic resource follows the resource dictionary, so the font updates if the
                // "AvenirNext-DemiBold" resource is replaced at run time.
                travellerLabel.SetDynamicResource(Label.FontFamilyProperty, "AvenirNext-DemiBold");
                // A MultiBinding with one inner binding only applies the format: a PasSrl of 2
                // shows "Traveller :2".
                travellerLabel.SetBinding(Label.TextProperty, new MultiBinding
                {
                    StringFormat = "Traveller :{0}",
                    Bindings = { new Binding("PasSrl") }
                });

                var validIcon = new Image { Source = "icon_valid.png" };
                // The check mark is shown only while the item's IsValid is true.
                validIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsValid"));

                var header = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 5, 0, 0)
                };
                // Grid.SetRow only stores the row on the section; it takes effect when the section
                // joins the grid. Rows 0 to 8 fix the top-to-bottom order, whatever order the
                // children are added in.
                Grid.SetRow(header, 0);
                header.Children.Add(travellerLabel);
                header.Children.Add(validIcon);

                // Passenger name
                var nameLabel = new Label();
                // The label text is the binding returned by Translate for this resource key, not a
                // fixed string.
                nameLabel.SetBinding(Label.TextProperty, Translate("ResTravelPolicy.lblPassengerName"));
                nameLabel.SetDynamicResource(VisualElement.StyleProperty, "FormLabel");

                var nameEntry = new FlexEntry { Placeholder = "Passenger Name" };
                nameEntry.SetBinding(Entry.TextProperty, new Binding("PasName"));
                nameEntry.SetDynamicResource(VisualElement.StyleProperty, "FormEntry");
                // Attaches the shared required-value behavior to the name entry, the only input
                // here that carries one.
                nameEntry.Behaviors.Add(reqPassengerName);

                var nameSection = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(0, 10, 0, 10),
                    Padding = new Thickness(0)
                };
                Grid.SetRow(nameSection, 1);
                nameSection.Children.Add(nameLabel);
                nameSection.Children.Add(nameEntry);

                // ID number
                var qidLabel = new Label();
                qidLabel.SetBinding(Label.TextProperty, Translate("ResTravelPolicy.lblQatarId"));
                qidLabel.SetDynamicResource(VisualElement.StyleProperty, "FormLabel");

                // A numeric keyboard and MaxLength cap the ID entry at 11 characters; a twelfth
                // typed character is not accepted.
                var qidEntry = new FlexEntry
                {
                    Keyboard = Keyboard.Numeric,
                    MaxLength = 11
                };
                qidEntry.SetBinding(Entry.TextProperty, new Binding("PasQid"));
                // The placeholder uses the same translation key as the label above it.
                qidEntry.SetBinding(Entry.PlaceholderProperty, Translate("ResTravelPolicy.lblQatarId"));
                qidEntry.SetDynamicResource(VisualElement.StyleProperty, "FormEntry");

                var qidSection = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(0, 10, 0, 5),
                    Padding = new Thickness(0)
                };
                Grid.SetRow(qidSection, 2);
                qidSection.Children.Add(qidLabel);
                qidSection.Children.Add(qidEntry);

                // Date of birth and age
                var dobLabel = new Label();
                dobLabel.SetBinding(Label.TextProperty, Translate("ResTravelPolicy.lblDob"));
                dobLabel.SetDynamicResource(VisualElement.StyleProperty, "FormLabel");

                var dobPicker = new FlexDatePicker();
                dobPicker.SetBinding(DatePicker.DateProperty, new Binding("PasDob"));
                // Min and max come from the item, so each passenger can limit its own range of
                // selectable birth dates.
                dobPicker.SetBinding(DatePicker.MinimumDateProperty, new Binding("DobMinDate"));
                dobPicker.SetBinding(DatePicker.MaximumDateProperty, new Binding("DobMaxDate"));
                // SetValue gives local values, and these override any matching setters in the
                // FormDatePicker style, whatever order they are applied in.
                dobPicker.SetValue(FlexDatePicker.BorderRadiusProperty, 40f);
                dobPicker.SetDynamicResource(VisualElement.StyleProperty, "FormDatePicker");
                dobPicker.SetValue(FlexDatePicker.BorderColorProperty, Color.FromHex("#D8D8D8"));
                dobPicker.SetValue(FlexDatePicker.BgColorProperty, Color.FromHex("#F7F7F7"));

                // FillAndExpand lets the birth-date column take the width left over beside the age
                // column, which asks for 100 units and sits at the end.
                var dobColumn = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                dobColumn.Children.Add(dobLabel);
                dobColumn.Children.Add(dobPicker);

                var ageLabel = new Label();
                ageLabel.SetBinding(Label.TextProperty, Translate("ResTravelPolicy.lblAge"));
                ageLabel.SetDynamicResource(VisualElement.StyleProperty, "FormLabel");

                var ageValue = new FlexLabel { HorizontalTextAlignment = TextAlignment.Center };
                // The age is only displayed: the item computes it from PasDob (PasAge), and it has no
                // input of its own.
                ageValue.SetBinding(Label.TextProperty, new Binding("PasAge"));

                // The grey, shadowless frame makes the read-only age look like a field without
                // offering an input.
                var ageFrame = new Frame
                {
                    CornerRadius = 10,
                    Padding = new Thickness(9),
                    Margin = new Thickness(0),
                    BackgroundColor = Color.FromHex("#E2E2E2"),
                    HasShadow = false,
                    Content = ageValue
                };

                var ageColumn = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    WidthRequest = 100,
                    HorizontalOptions = LayoutOptions.End
                };
                ageColumn.Children.Add(ageLabel);
                ageColumn.Children.Add(ageFrame);

                var dobAgeSection = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0, 10, 0, 0)
                };
                Grid.SetRow(dobAgeSection, 3);
                dobAgeSection.Children.Add(dobColumn);
                dobAgeSection.Children.Add(ageColumn);

                // Relationship
                var relationLabel = new Label();
                relationLabel.SetBinding(Label.TextProperty, Translate("ResTravelPolicy.lblRelationShip"));
                relationLabel.SetDynamicResource(VisualElement.StyleProperty, "FormLabel");

                // The picker lists the item's LstRelationShip entries and shows each entry's Text
                // property. Its SelectedItem binding runs both ways by default, so a choice is
                // written to SelectedRelation.
                var relationPicker = new FlexPicker();
                relationPicker.SetDynamicResource(VisualElement.StyleProperty, "FormPicker");
                relationPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("LstRelationShip"));
                relationPicker.ItemDisplayBinding = new Binding("Text");
                relationPicker.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedRelation"));

                var relationColumn = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                relationColumn.Children.Add(relationLabel);
                relationColumn.Children.Add(relationPicker);

                var relationSection = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 10, 0, 5)
                };
                Grid.SetRow(relationSection, 4);
                relationSection.Children.Add(relationColumn);

                // Nationality
                var nationalityLabel = new Label();
                nationalityLabel.SetBinding(Label.TextProperty, Translate("ResTravelPolicy.lblNationality"));
                nationalityLabel.SetDynamicResource(VisualElement.StyleProperty, "FormLabel");

                var nationalityPicker = new FlexPicker();
                nationalityPicker.SetDynamicResource(VisualElement.StyleProperty, "FormPicker");
                // Same pattern as the relationship picker, using the item's LstNationality list
                // and SelectedNationality.
                nationalityPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("LstNationality"));
                nationalityPicker.ItemDisplayBinding = new Binding("Text");
                nationalityPicker.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedNationality"));

                var nationalitySection = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(0, 10, 0, 5)
                };
                Grid.SetRow(nationalitySection, 5);
                nationalitySection.Children.Add(nationalityLabel);
                nationalitySection.Children.Add(nationalityPicker);

                // Passport number
                var passportLabel = new Label();
                passportLabel.SetBinding(Label.TextProperty, Translate("ResTravelPolicy.lblPassportNo"));
                passportLabel.SetDynamicResource(VisualElement.StyleProperty, "FormLabel");

                var passportEntry = new FlexEntry();
                passportEntry.SetBinding(Entry.TextProperty, new Binding("PasPassportNo"));
                passportEntry.SetBinding(Entry.PlaceholderProperty, Translate("ResTravelPolicy.lblPassportNo"));
                passportEntry.SetDynamicResource(VisualElement.StyleProperty, "FormEntry");

                var passportSection = new StackLayout { Orientation = StackOrientation.Vertical };
                Grid.SetRow(passportSection, 6);
                passportSection.Children.Add(passportLabel);
                passportSection.Children.Add(passportEntry);

                // ID document upload
                var uploadLabel = new Label();
                uploadLabel.SetBinding(Label.TextProperty, Translate("ResTravelPolicy.UpQatarId"));
                uploadLabel.SetDynamicResource(VisualElement.StyleProperty, "FormLabel");

                var qidUpload = new FlexFileUpload { VerticalOptions = LayoutOptions.Center };
                // The upload title uses the MotorPolicyStep1 key, unlike the label above it.
                qidUpload.SetBinding(FlexFileUpload.TitleProperty, Translate("MotorPolicyStep1.UpQatarId"));
                // TwoWay lets an image picked in the control be written back to the item's
                // PasQatarIDFileUpload, as well as shown from it.
                qidUpload.SetBinding(FlexFileUpload.ImgSourceProperty, new Binding("PasQatarIDFileUpload", BindingMode.TwoWay));

                var uploadSection = new StackLayout { Orientation = StackOrientation.Vertical };
                Grid.SetRow(uploadSection, 7);
                uploadSection.Children.Add(uploadLabel);
                uploadSection.Children.Add(qidUpload);

                // Save button
                var saveButton = new Button
                {
                    CornerRadius = 10,
                    Margin = new Thickness(10, 0, 10, 0),
                    BackgroundColor = Color.White
                };
                saveButton.SetBinding(Button.TextProperty, Translate("AppResources.btnSave"));
                // "." passes the whole passenger item as the command parameter, so the page's
                // command can tell which card was saved.
                saveButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
                // The command lives on the page's binding context, not on the item. FindAncestor
                // walks up the visual tree to the enclosing TravelStep4Page, so the button only
                // gets its command once the card sits inside that page.
                saveButton.SetBinding(Button.CommandProperty, new Binding(
                    "BindingContext.CmdNavPasNext",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(TravelStep4Page))));

                // Wraps the button in a 100 by 40 shadow with the same single shade as the card.
                var saveShadow = new Shadows
                {
                    CornerRadius = 10,
                    HeightRequest = 40,
                    WidthRequest = 100,
                    Shades = CreateShades(),
                    Padding = new Thickness(10),
                    Content = saveButton
                };

                var saveSection = new StackLayout();
                Grid.SetRow(saveSection, 8);
                saveSection.Children.Add(saveShadow);

                // Card
                var grid = new Grid { RowSpacing = 0 };
                // Only row 0, the header, gets a fixed height of 30. Rows 1 to 8 are set on the
                // sections but have no definition here.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                grid.Children.Add(header);
                grid.Children.Add(nameSection);
                grid.Children.Add(qidSection);
                grid.Children.Add(dobAgeSection);
                grid.Children.Add(relationSection);
                grid.Children.Add(nationalitySection);
                grid.Children.Add(passportSection);
                grid.Children.Add(uploadSection);
                grid.Children.Add(saveSection);

                // IsClippedToBounds trims the grid's content to the frame's 15-unit rounded
                // corners.
                var card = new Frame
                {
                    CornerRadius = 15,
                    IsClippedToBounds = true,
                    Content = grid
                };

                // The outer shadow draws the card's drop shade; its 10-unit padding leaves room
                // for the offset shade around the frame.
                var cardShadow = new Shadows
                {
                    CornerRadius = 10,
                    Shades = CreateShades(),
                    Padding = new Thickness(10),
                    Content = card
                };

                var root = new StackLayout();
                // The scope is set on the returned root, so name lookups made from inside this
                // card resolve "reqPassengerName" to this card's own validator instance.
                var nameScope = new NameScope();
                NameScope.SetNameScope(root, nameScope);
                ((INameScope)nameScope).RegisterName("reqPassengerName", reqPassengerName);
                root.Children.Add(cardShadow);
                return root;
            }

            private static BindingBase Translate(string key)
            {
                // Runs TranslateExtension as XAML markup would, but passes no service provider,
                // and returns the binding it provides for the given resource key.
                return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);
            }

            private static ReadOnlyCollection<Shade> CreateShades()
            {
                // One black shade at 20% opacity, offset 1 unit left and 5 units down.
                var shade = new SingleShadeExtension
                {
                    Offset = new Point(-1, 5),
                    Opacity = 0.2,
                    Color = Color.Black
                };
                // Each call builds a new extension and returns the collection it provides, so the
                // button and the card each get their own shade collection.
                return ((IMarkupExtension<ReadOnlyCollection<Shade>>)shade).ProvideValue(null);
            }
        }
    }
}
