namespace IxtaDex.Shared.Classes
{
    /// <summary>
    /// Verdict of the captcha verification; the lower-case name is the JSON key.
    /// </summary>
    public class ReCaptchaPostModel
    {
        public bool success { get; set; }
    }
}
