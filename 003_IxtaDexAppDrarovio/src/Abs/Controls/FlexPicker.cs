using Xamarin.Forms;

namespace Abs.Controls
{
    /// <summary>
    /// Picker used by the forms; styled through the FormPicker style.
    /// </summary>
    public class FlexPicker : Picker
    {
    }
}
