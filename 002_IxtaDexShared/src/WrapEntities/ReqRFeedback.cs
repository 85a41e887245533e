namespace IxtaDex.Shared.WrapEntities
{
    /// <summary>
    /// Rating of the app (1 to 5) with the user's comment. IsSent tells whether it has reached
    /// the server; Email names the user it belongs to.
    /// </summary>
    public class ReqRFeedback
    {
        public ReqRFeedback(bool isSent, long rating, string feedback)
        {
            IsSent = isSent;
            Rating = rating;
            Feedback = feedback;
        }

        public bool IsSent { get; set; }
        public long Rating { get; set; }
        public string Feedback { get; set; }
        public string Email { get; set; }
    }
}
