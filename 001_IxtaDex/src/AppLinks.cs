/*
 * Gives the error color, parsed from its hex string on each read.
 */
using Xamarin.Forms;

namespace IxtaDex
{
    public static class AppLinks
    {
        public static Color ErrorColor => Color.FromHex("#D32F2F");
    }
}
