using System;
using Xamarin.Forms;

namespace IxtaDex.Behaviors
{
	public class NumericValidationBehavior : Behavior<Entry>
	{
		protected override void OnAttachedTo(Entry entry)
		{
			entry.TextChanged += OnEntryTextChanged;
			base.OnAttachedTo(entry);
		}

		protected override void OnDetachingFrom(Entry entry)
		{
			entry.TextChanged -= OnEntryTextChanged;
			base.OnDetachingFrom(entry);
		}

		/// <summary>
		/// Static so one handler can serve every attached Entry. Text that does not parse
		/// as a number is shown in red.
		/// </summary>
		static void OnEntryTextChanged(object sender, TextChangedEventArgs args)
		{
			double result;
			((Entry)sender).TextColor = Double.TryParse(args.NewTextValue, out result) ? Color.Default : Color.Red;
		}
	}
}
