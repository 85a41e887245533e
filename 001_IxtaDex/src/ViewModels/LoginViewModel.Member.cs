using System;
using System.Linq;
using IxtaDex.Helpers;
using IxtaDex.Other;
using IxtaDex.Shared.Entities;

namespace IxtaDex.ViewModels
{
    public partial class LoginViewModel
    {
        /// <summary>
        /// Makes the signed-in parent the app's member (GlobalSettings: company CorpCode, member ParentCode) and keeps
        /// it in the local store, where the settings screens look it up: its login row (UserId, for a password change)
        /// and its settings row (remember me, fingerprint, language); the phone is marked logged in with its number, so the
        /// splash sends it to the OTP check at the next start.
        /// </summary>
        static void KeepMember()
        {
            Settings.UserLoggedYn = true;
            Settings.UserPhoneNumber = Session.ParentMobileNo;
            GlobalSettings.UserID = Session.ParentCode;
            GlobalSettings.CompCode = Session.CorpCode;
            GlobalSettings.ClientCode = Session.ParentCode;
            GlobalSettings.ClientName = Session.ParentFullName;
            GlobalSettings.MobileNumber = Session.ParentMobileNo;
            GlobalSettings.Email = Session.ParentEmailId;

            CrossWorker.InitialiseEntity();
            MobmLogin login = CrossWorker.IxtaDexEntity.MobmLogins.FirstOrDefault(t => t.CompCode == GlobalSettings.CompCode && t.MemID == GlobalSettings.ClientCode);
            if (login == null)
                CrossWorker.IxtaDexEntity.MobmLogins.Add(login = new MobmLogin { CompCode = GlobalSettings.CompCode, MemID = GlobalSettings.ClientCode });
            login.UserId = Session.ParentCode;
            login.MemName = Session.ParentFullName;
            login.LstActivity = "Logged in";
            login.LstUpdate = DateTime.Now;
            login.GUID = login.MemID + "_" + login.CompCode;

            if (!CrossWorker.IxtaDexEntity.MobmSettings.Any(t => t.CompCode == GlobalSettings.CompCode && t.MemID == GlobalSettings.ClientCode))
                CrossWorker.IxtaDexEntity.MobmSettings.Add(new MobmSetting { CompCode = GlobalSettings.CompCode, MemID = GlobalSettings.ClientCode, Language = GlobalSettings.Language, LstUpdate = DateTime.Now });
            CrossWorker.IxtaDexEntity.SaveChanges();
        }
    }
}
