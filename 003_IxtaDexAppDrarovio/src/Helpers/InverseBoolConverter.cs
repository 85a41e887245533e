using System;
using System.Globalization;
using Xamarin.Forms;

namespace IxtaDex.App.Drarovio.Helpers
{
    /// <summary>
    /// Binds a view to the opposite of a bool, e.g. IsVisible="{Binding btnRenewvisible,
    /// Converter={x:Static helpers:InverseBoolConverter.Instance}}".
    /// </summary>
    public class InverseBoolConverter : IValueConverter
    {
        public static readonly InverseBoolConverter Instance = new InverseBoolConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}
