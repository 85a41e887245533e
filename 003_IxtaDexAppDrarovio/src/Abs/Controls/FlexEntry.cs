using Xamarin.Forms;

namespace Abs.Controls
{
    /// <summary>
    /// Entry with a rounded, coloured border. IsValid is written by validator behaviors
    /// (RequiredValidatorBehavior) so the control can show its own valid state.
    /// </summary>
    public class FlexEntry : Entry
    {
        /// <summary>
        /// True until a validator says otherwise, so an entry without a validator counts as valid.
        /// </summary>
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(FlexEntry), true);

        public static readonly BindableProperty BorderRadiusProperty =
            BindableProperty.Create(nameof(BorderRadius), typeof(int), typeof(FlexEntry), 0);

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(FlexEntry), Color.Default);

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            set { SetValue(IsValidProperty, value); }
        }

        public int BorderRadius
        {
            get { return (int)GetValue(BorderRadiusProperty); }
            set { SetValue(BorderRadiusProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }
    }
}
