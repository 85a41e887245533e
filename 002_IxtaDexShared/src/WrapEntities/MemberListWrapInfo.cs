using IxtaDex.Shared.Helpers;

namespace IxtaDex.Shared.WrapEntities
{
    /// <summary>
    /// Member the device works for.
    /// </summary>
    public class MemberListWrapInfo
    {
        public string MemberId { get; set; }
        public int MemberType { get; set; }

        /// <summary>
        /// Keeps the value under the key in the shared store (GeneralHelper.StoredData).
        /// </summary>
        public void StoreData(string key, object value)
        {
            GeneralHelper.StoreData(key, value);
        }
    }
}
