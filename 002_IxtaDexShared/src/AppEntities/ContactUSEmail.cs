namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// Feedback text sent from the contact page.
    /// </summary>
    public class ContactUSEmail
    {
        public string Feedback { get; set; }
    }
}
