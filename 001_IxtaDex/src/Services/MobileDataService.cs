using System.Linq;
using IxtaDex.Helpers;
using IxtaDex.Services;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;
using IxtaDex.Shared.WrapEntities;

namespace IxtaDex.Other
{
    /// <summary>
    /// Keeps the last transaction of each type in the local store, as a list-code row whose code
    /// is the transaction type.
    /// </summary>
    public static class MobileDataService
    {
        public static void UpdateSetting(string trxType, string trxDescLocal, string trxDescLatin)
        {
            CrossWorker.InitialiseEntity();

            MobListCode listCode = CrossWorker.IxtaDexEntity.MobListCodes.Where(t => t.ListCode == trxType).FirstOrDefault();
            if (listCode == null)
            {
                listCode = new MobListCode { ListCode = trxType };
                CrossWorker.IxtaDexEntity.MobListCodes.Add(listCode);
            }

            listCode.DescLocal = trxDescLocal;
            listCode.DescLatin = trxDescLatin;
            CrossWorker.IxtaDexEntity.SaveChanges();
        }
    }
}
