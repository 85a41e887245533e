namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// Reply that carries the registered user's information.
    /// </summary>
    public class MobcUserInfoResult
    {
        public MobcUserInfo MobcUserInfo { set; get; }
    }
}
