namespace IxtaDex.Shared.Enums
{
    /// <summary>
    /// Role a device registers with; the number is sent as EstucturaReqCuenta.TipoRol.
    /// </summary>
    public enum TipoRol
    {
        RolApp
    }
}
