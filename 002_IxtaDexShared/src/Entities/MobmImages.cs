/*
 * Holds one image's data, path, name, code and extension as strings, set through write-only
 * properties. No member of the class reads them back.
 */
namespace IxtaDex.Shared.Entities
{
    public class MobmImages
    {
        /// <summary>
        /// ImgByte is a string, not a byte array, so the image content is held in whatever text
        /// form the caller assigns.
        /// </summary>
        private string fbImgByte;
        private string fbImgPath;
        private string fbImgName;
        private string fbImgCode;
        private string fbImgExtn;
        public string ImgByte { set => fbImgByte = value; }
        public string ImgPath { set => fbImgPath = value; }
        public string ImgName { set => fbImgName = value; }
        public string ImgCode { set => fbImgCode = value; }
        public string ImgExtn { set => fbImgExtn = value; }
    }
}
