/*
 * Names the image files for a ticked and an unticked checkbox.
 */
namespace IxtaDex.Helpers
{
    public static class ImageConstants
    {
        public const string Checked = "checkbox_checked.png";
        public const string NotChecked = "checkbox_unchecked.png";
    }
}
