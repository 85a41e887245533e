namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// One recent quote or renewal shown on the dashboard. DaType is Q for a quote and R for a
    /// renewal; DaLobCode is the line of business.
    /// </summary>
    public class DashActions
    {
        public string DaPoluid { get; set; }
        public string DaLobCode { get; set; }
        public string DaType { get; set; }
        public string DaRefNo { get; set; }
        public string DaActionMsg { get; set; }
        public string DabtnText { get; set; }
    }
}
