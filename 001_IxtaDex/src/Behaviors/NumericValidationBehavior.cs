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
		/// Static so one handler can serve every attached Entry. Parsed text is rewritten in
		/// normalized form, e.g. "1.50" becomes "1.5".
		/// </summary>
		static void OnEntryTextChanged(object sender, TextChangedEventArgs args)
		{
			double result;
			((Entry)sender).Text = Double.TryParse(args.NewTextValue, out result) ? result.ToString() : ((Entry)sender).Text;
		}
	}
}
