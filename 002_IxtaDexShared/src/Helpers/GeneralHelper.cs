using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Compression;
using System.Security.Cryptography;

namespace IxtaDex.Shared.Helpers
{
    /// <summary>
    /// Static helpers shared by the apps. StoredData keeps values that callers store under a key
    /// for the life of the process.
    /// </summary>
    public static class GeneralHelper
    {
        private static readonly ConcurrentDictionary<string, object> storedData = new ConcurrentDictionary<string, object>();

        public static IReadOnlyDictionary<string, object> StoredData => storedData;

        /// <summary>
        /// Keeps the value under the key, replacing any value stored before under it.
        /// </summary>
        public static void StoreData(string key, object value)
        {
            storedData[key] = value;
        }

    }

    /// <summary>
    /// Up to three loosely named string parameters passed as a group.
    /// </summary>
    public class ListParams
    {
        public string Param1 { get; set; }
        public string Param2 { get; set; }
        public string Param3 { get; set; }
    }
}
