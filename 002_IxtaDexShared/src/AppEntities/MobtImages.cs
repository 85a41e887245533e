namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// One document image sent with a quote: the Base64 content with its type code and
    /// description.
    /// </summary>
    public class MobtImages
    {
        public long? PimgPolUid { get; set; }
        public string PimgImage { get; set; }
        public string PimgRefNo { get; set; }
        public string PimgFileType { get; set; }
        public string PimgImagePath { get; set; }
        public string PimgDesc { get; set; }
    }
}
