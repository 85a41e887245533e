using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using IxtaDex.Helpers;
using Xamarin.Forms;

namespace IxtaDex
{
    /// <summary>
    /// The signed-in member's details and the app's look, for the app's run.
    /// </summary>
    public static class GlobalSettings
    {
        public static string UserID { get; set; }
        public static string CompCode { get; set; }
        public static string ClientCode { get; set; }
        public static string ClientName { get; set; }
        public static string MasterPolicyNo { get; set; }
        public static string GovtIDNo { get; set; }
        public static string MobileNumber { get; set; }
        public static string Email { get; set; }
        public static string LastUpdatedDate { get; set; }
        public static string ID_Flag { get; set; }
        public static string CustType { get; set; }

        /// <summary>
        /// The member's picture.
        /// </summary>
        public static ImageSource ImgSource { get; set; }

        /// <summary>
        /// The stored app language (Settings.CurrentLang).
        /// </summary>
        public static string Language
        {
            get => Settings.CurrentLang;
            set => Settings.CurrentLang = value;
        }

        public static bool IsChangeLanguage { get; set; }
        public static string Culture { get; set; }
        public static string FontFamily { get; set; }

        public static Color BASEBUTTONTEXTCOLOR { get; set; } = Color.Black;

        /// <summary>
        /// Image shown on the start page.
        /// </summary>
        public static string StartUpImage { get; set; } = "startup.png";

        /// <summary>
        /// The bytes of the file at path.
        /// </summary>
        public static byte[] HandleImageByte(string path)
        {
            return File.ReadAllBytes(path);
        }

        /// <summary>
        /// The bytes of a file, read from the file system or else from the app's embedded
        /// resources; empty when neither holds it.
        /// </summary>
        public static async Task<byte[]> ReadFile(string name)
        {
            if (File.Exists(name))
            {
                using (var file = File.OpenRead(name))
                    return await ReadAllAsync(file);
            }
            var assembly = typeof(GlobalSettings).GetTypeInfo().Assembly;
            using (var resource = assembly.GetManifestResourceStream("IxtaDex." + name))
                return resource == null ? new byte[0] : await ReadAllAsync(resource);
        }

        static async Task<byte[]> ReadAllAsync(Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                await stream.CopyToAsync(memory);
                return memory.ToArray();
            }
        }
    }
}
