namespace IxtaDex.Services
{
    /// <summary>
    /// The driver routes; the driver screens post and get them with AppUtilities.GetHttpClient().
    /// </summary>
    public static class WebServices
    {
        /// <summary>POST a MobtDriver: adds it to the user's drivers.</summary>
        public static string AddDriver => ApiHttp.Url("/api/Driver/Add");

        /// <summary>POST a MobtDriver: updates the stored driver.</summary>
        public static string UpdateDriver => ApiHttp.Url("/api/Driver/Update");

        /// <summary>GET with ?srlNo=: deletes that driver.</summary>
        public static string DriverDelete => ApiHttp.Url("/api/Driver/Delete");
    }
}
