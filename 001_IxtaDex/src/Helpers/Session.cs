namespace IxtaDex.Helpers
{
    /// <summary>
    /// The logged-in parent's details, held for the app session; a login fills them again.
    /// </summary>
    public static class Session
    {
        public static string ParentMobileNo { get; set; }
        public static string ParentEmailId { get; set; }
        public static string ParentFullName { get; set; }
        public static string ParentCode { get; set; }
        public static string CorpCode { get; set; }
        public static string GroupCode { get; set; }
        public static string MemberCode { get; set; }
        public static string UserLibraryDocId { get; set; }
        public static string AccessToken { get; set; }
        public static string ProfilePicUrl { get; set; }
        public static string CalendarReminder { get; set; }

        /// <summary>
        /// The profile object as the login answer gives it; ProfileDetailsSerializer holds its JSON.
        /// </summary>
        public static object ProfileDetails { get; set; }
        public static string ProfileDetailsSerializer { get; set; }
        public static bool IsNeedToShowProfileUpdatePopup { get; set; }
    }
}
