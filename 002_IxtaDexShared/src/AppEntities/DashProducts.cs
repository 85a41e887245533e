namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// One product tile on the dashboard.
    /// </summary>
    public class DashProducts
    {
        public string DpLobCode { get; set; }
        public string DpProdName { get; set; }
        public string DpProdIcon { get; set; }
    }
}
