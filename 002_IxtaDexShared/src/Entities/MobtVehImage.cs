namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// One image of a vehicle, inline as Base64 (Image) or by address (FileUrl). VImgType names
    /// the side, for example SIDEIMAGEONE.
    /// </summary>
    public class MobtVehImage
    {
        public string VImgType { set; get; }
        public string Image { set; get; }
        public string FileUrl { set; get; }
    }
}
