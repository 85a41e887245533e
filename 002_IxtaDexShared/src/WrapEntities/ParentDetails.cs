namespace IxtaDex.Shared.WrapEntities
{
    /// <summary>
    /// Account returned by a log-in by phone number, with the flags that ask the user to update
    /// details or documents.
    /// </summary>
    public class ParentDetails
    {
        public string ParentCode { get; set; }
        public string FullName { get; set; }
        public string EmailAddress { get; set; }
        public string CorpCode { get; set; }
        public string GroupCode { get; set; }
        public string UserLibraryDocId { get; set; }
        public string profileDetails { get; set; }
        public string ProfilePicUrl { get; set; }
        public string CalendarReminder { get; set; }
        public bool IsConfirmedDetailsUpdateRequired { get; set; }
        public bool ImpotantDocsReqUpdate { get; set; }
    }
}
