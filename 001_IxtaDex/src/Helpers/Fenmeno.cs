using Xamarin.Forms;

namespace IxtaDex.Helpers
{
    /// <summary>
    /// The device the app runs on.
    /// </summary>
    public class Fenmeno
    {
        public static Fenmeno FenmenoInstance { get; } = new Fenmeno();

        /// <summary>
        /// The platform's name: "Android", "iOS", ...
        /// </summary>
        public string DeviceType => Device.RuntimePlatform;
    }
}
