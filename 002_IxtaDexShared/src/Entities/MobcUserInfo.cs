using System;

namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// Registered user's information.
    /// </summary>
    public class MobcUserInfo
    {
        public DateTime? BirthDate { set; get; }
    }
}
