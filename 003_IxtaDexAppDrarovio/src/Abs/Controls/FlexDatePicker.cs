/*
 * Adds three bindable values to a DatePicker: corner radius (default 0), border colour and box
 * background colour (both Color.Default). Nothing here draws them; each property only reads and
 * writes its bindable store.
 */
using Xamarin.Forms;

namespace Abs.Controls
{
    /// <summary>
    /// DatePicker with a rounded border, a border colour and a background colour for the box.
    /// </summary>
    public class FlexDatePicker : DatePicker
    {
        /// <summary>
        /// Registered under the name BorderRadius so XAML setters and styles find it; its type is
        /// float, so a bound value must be a float.
        /// </summary>
        public static readonly BindableProperty BorderRadiusProperty =
            BindableProperty.Create(nameof(BorderRadius), typeof(float), typeof(FlexDatePicker), 0f);

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(FlexDatePicker), Color.Default);

        public static readonly BindableProperty BgColorProperty =
            BindableProperty.Create(nameof(BgColor), typeof(Color), typeof(FlexDatePicker), Color.Default);

        /// <summary>
        /// Goes through GetValue and SetValue rather than a field, so bindings, styles and change
        /// notices see every change.
        /// </summary>
        public float BorderRadius
        {
            get { return (float)GetValue(BorderRadiusProperty); }
            set { SetValue(BorderRadiusProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public Color BgColor
        {
            get { return (Color)GetValue(BgColorProperty); }
            set { SetValue(BgColorProperty, value); }
        }
    }
}
