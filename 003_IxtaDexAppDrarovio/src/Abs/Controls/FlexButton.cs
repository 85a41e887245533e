using Xamarin.Forms;

namespace Abs.Controls
{
    /// <summary>
    /// Button used by the pages; handlers read its CommandParameter (phone number, location).
    /// </summary>
    public class FlexButton : Button
    {
    }
}
