namespace IxtaDex.Shared.ModelsView
{
    /// <summary>
    /// Request that registers a device under a short code: the device's phone number, identifier,
    /// make and model, system and role.
    /// </summary>
    public class EstucturaReqCuenta
    {
        public string UrlCodigoCorto { get; set; }
        public string Telefono { get; set; }
        public string Id { get; set; }
        public string MarcaModelo { get; set; }
        public string Sistema { get; set; }
        public int TipoRol { get; set; }
        public string softphone { get; set; }
        public string SipUseragent { get; set; }
    }
}
