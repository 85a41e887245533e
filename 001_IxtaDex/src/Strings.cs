/*
 * Holds the app's fixed English interface texts, each a read-only static property that returns the
 * same literal on every read.
 */
namespace IxtaDex
{
    public static class Strings
    {
        public static string iMsgpleaseWaitTitle => "Please wait...";
        public static string lblConfirmAlert => "Confirm";
        public static string lblSkResetNo_AlertConfirmMessage => "Do you want to continue with the payment?";
        public static string lblYes => "Yes";
        public static string lblNo => "No";
        public static string lblOpen => "Open";
        public static string btnCancel => "Cancel";
        /// <summary>
        /// Gives the same text as btnCancel, but the two are separate, so editing one leaves the
        /// other unchanged.
        /// </summary>
        public static string Cancel => "Cancel";
        public static string lblOk => "OK";
        public static string lblError => "Error";
        public static string msgCannotOpenFile => "The file cannot be opened.";
        public static string PdfLoadingMsg => "Preparing the PDF...";
    }
}
