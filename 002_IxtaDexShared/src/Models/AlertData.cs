namespace IxtaDex.Shared.Models
{
    /// <summary>
    /// Texts of one alert or action sheet: its title, message, button captions and, for an
    /// action sheet, the list of choices.
    /// </summary>
    public class AlertData
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string Accept { get; set; }
        public string Cancel { get; set; }
        public string[] Buttons { get; set; }
    }
}
