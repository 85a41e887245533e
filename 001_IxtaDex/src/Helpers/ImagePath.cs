/*
 * Image file names for a password eye, open or closed, and a checkbox, ticked or not.
 */
namespace IxtaDex.Helpers
{
    public static class ImagePath
    {
        public const string PASSWORD_EYE_OPEN = "password_eye_open.png";
        public const string PASSWORD_EYE_CLOSE = "password_eye_close.png";
        public const string CHECKBOX_CHECKED = "checkbox_checked.png";
        public const string CHECKBOX_UNCHECKED = "checkbox_unchecked.png";
    }
}
