namespace IxtaDex.ViewModels
{
    /// <summary>
    /// What the code check screen shows: whether a code was sent, how long it stays valid and
    /// the message above the boxes.
    /// </summary>
    public partial class VerifyOTPViewModel : BaseViewModel
    {
        public static bool RetriveForgetOTP { get; set; }
        public static long OTPTime { get; set; }
        public static string OtpMsg { get; set; }
    }
}
