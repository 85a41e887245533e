using System;

namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// One document image of a policy, sent inline as Base64 (Image) or by address (UrlImage).
    /// ImageType names the document, for example DRVFRONTID.
    /// </summary>
    public class MobtPolImage
    {
        public long PolUid { set; get; }
        public string ImageType { set; get; }
        public string Image { set; get; }
        public string FileName { set; get; }
        public string UrlImage { set; get; }
        public DateTime? CrtDt { set; get; }
    }
}
