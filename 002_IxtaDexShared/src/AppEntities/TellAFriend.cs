namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// Invitation sent to a friend's e-mail address.
    /// </summary>
    public class TellAFriend
    {
        public string Email { get; set; }
        public string Message { get; set; }
    }
}
