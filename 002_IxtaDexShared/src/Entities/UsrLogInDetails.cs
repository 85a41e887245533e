namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// Log-in saved on the device: the user name (BEN_VALUE) and the password.
    /// </summary>
    public class UsrLogInDetails
    {
        public string BEN_VALUE { set; get; }
        public string PASSWORD { set; get; }
    }
}
