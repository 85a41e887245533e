using Xamarin.Forms;

namespace Abs.Controls
{
    /// <summary>
    /// Label used by the forms and summary layouts.
    /// </summary>
    public class FlexLabel : Label
    {
    }
}
