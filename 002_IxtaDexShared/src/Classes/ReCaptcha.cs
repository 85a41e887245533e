namespace IxtaDex.Shared.Classes
{
    /// <summary>
    /// Captcha answer of the user: the token to verify and whether it has been accepted.
    /// </summary>
    public class ReCaptcha
    {
        public string ResponseToken { get; set; }
        public bool IsValid { get; set; }
    }
}
