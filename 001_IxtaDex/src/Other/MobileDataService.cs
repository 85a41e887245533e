using System.Linq;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;

namespace IxtaDex.Other
{
    public static class MobileDataService
    {
        /// <summary>
        /// Stores the descriptions of list code type in the local store, adding the row when it is
        /// not there yet.
        /// </summary>
        public static void UpdateSetting(string type, string descLocal, string descLatin)
        {
            var listCode = CrossWorker.IxtaDexEntity.MobListCodes.FirstOrDefault(t => t.ListCode == type);
            if (listCode == null)
            {
                listCode = new MobListCode { ListCode = type };
                CrossWorker.IxtaDexEntity.MobListCodes.Add(listCode);
            }
            listCode.DescLocal = descLocal;
            listCode.DescLatin = descLatin;
            CrossWorker.IxtaDexEntity.SaveChanges();
        }
    }
}
