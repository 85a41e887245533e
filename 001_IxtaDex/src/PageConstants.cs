namespace IxtaDex
{
    /// <summary>
    /// Route names of pages.
    /// </summary>
    public static class PageConstants
    {
        public const string SearchPolicyResultsPage = "SearchPolicyResultsPage";
    }
}
