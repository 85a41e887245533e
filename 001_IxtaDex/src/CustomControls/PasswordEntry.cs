/*
 * Builds a password box in code. The inner Entry binds two-way to this view's Text, so typing
 * updates Text and setting Text updates the box. It binds one-way to IsPassword, which starts
 * true, so the text starts masked. Clicking the eye button runs ShowPasswordTriggerAction with the
 * open-eye and closed-eye icons.
 */
using IxtaDex.Helpers;
using IxtaDex.Views;
using Xamarin.Forms;

namespace IxtaDex.CustomControls
{
	/// <summary>
	/// A password box: an Entry for Text, masked while IsPassword is true, beside an ImageButton
	/// whose ShowPasswordTriggerAction shows or hides the password.
	/// </summary>
	public class PasswordEntry : ContentView
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(PasswordEntry), null, BindingMode.TwoWay);
		public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(PasswordEntry), true);

		public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
		public bool IsPassword { get => (bool)GetValue(IsPasswordProperty); set => SetValue(IsPasswordProperty, value); }

		public PasswordEntry()
		{
			var entry = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };
			// Uses this view as the binding source, so the bindings work whatever BindingContext
			// the page gives.
			entry.SetBinding(Entry.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
			entry.SetBinding(Entry.IsPasswordProperty, new Binding(nameof(IsPassword), source: this));

			// The button is 40 units wide, and the entry fills the rest of the row.
			var showHideButton = new ImageButton { Source = ImagePath.PASSWORD_EYE_OPEN, WidthRequest = 40 };
			showHideButton.Triggers.Add(new EventTrigger
			{
				Event = nameof(ImageButton.Clicked),
				Actions = { new ShowPasswordTriggerAction { ShowIcon = ImagePath.PASSWORD_EYE_OPEN, HideIcon = ImagePath.PASSWORD_EYE_CLOSE, HidePassword = true } }
			});

			Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { entry, showHideButton } };
		}
	}
}
