/*
 * Keeps four tables in memory as lists. The constructor reads each one from the JSON stored under
 * its key in Application.Current.Properties, and SaveChanges writes all four back together. A key
 * is KeyPrefix plus the list property's name, so renaming a property changes where its rows are
 * found.
 */
using System.Collections.Generic;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace IxtaDex.Other
{
    /// <summary>
    /// The local store: one list per table, each saved as JSON in Application.Current.Properties.
    /// Rows are changed in the lists and written with SaveChanges.
    /// </summary>
    public class IxtaDexContext
    {
        /// <summary>
        /// Joined with the property name, e.g. "IxtaDex" + "Entity.MobmLogins" gives the key
        /// IxtaDexEntity.MobmLogins.
        /// </summary>
        const string KeyPrefix = "IxtaDexEntity.";

        public List<MobmSetting> MobmSettings { get; }
        public List<MobmLogin> MobmLogins { get; }
        public List<MobGeneralClient> MobGeneralClients { get; }
        public List<MobListCode> MobListCodes { get; }

        public IxtaDexContext()
        {
            MobmSettings = Load<MobmSetting>(nameof(MobmSettings));
            MobmLogins = Load<MobmLogin>(nameof(MobmLogins));
            MobGeneralClients = Load<MobGeneralClient>(nameof(MobGeneralClients));
            MobListCodes = Load<MobListCode>(nameof(MobListCodes));
        }

        public void SaveChanges()
        {
            Save(nameof(MobmSettings), MobmSettings);
            Save(nameof(MobmLogins), MobmLogins);
            Save(nameof(MobGeneralClients), MobGeneralClients);
            Save(nameof(MobListCodes), MobListCodes);
        }

        static List<T> Load<T>(string table)
        {
            // A key that was never saved, or a value that is not a string, gives an empty list.
            if (Application.Current.Properties.TryGetValue(KeyPrefix + table, out object value) && value is string json)
                return JsonConvert.DeserializeObject<List<T>>(json);
            return new List<T>();
        }

        static void Save<T>(string table, List<T> rows)
        {
            Application.Current.Properties[KeyPrefix + table] = JsonConvert.SerializeObject(rows);
        }
    }
}
