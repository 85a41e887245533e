using System.IO.Compression;
using System.Security.Cryptography;

namespace IxtaDex.Shared.Helpers
{
    /// <summary>
    /// Static class with no members yet.
    /// </summary>
    public static class GeneralHelper
    {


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
