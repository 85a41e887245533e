/*
 * Builds the device description that account calls send: a per-installation id, the machine name,
 * the platform with OS version, and the stored phone number. DeviceInfo makes a new DeviceDetails
 * on each read, and the id comes from one cache shared by every read.
 */
using System;
using IxtaDex.Helpers;
using Xamarin.Forms;

namespace IxtaDex.Shared.Helpers
{
    public static class DeviceHelperService
    {
        const string DeviceIdKey = "DeviceId";
        static string deviceId;

        /// <summary>
        /// This device as the account calls describe it.
        /// </summary>
        public static DeviceDetails DeviceInfo => new DeviceDetails
        {
            Id = DeviceId,
            MarcaModelo = Environment.MachineName,
            Sistema = Device.RuntimePlatform + " " + Environment.OSVersion.VersionString,
            PhoneNumber = Settings.UserPhoneNumber
        };

        /// <summary>
        /// An id made once for this installation and kept in the app's properties.
        /// </summary>
        static string DeviceId
        {
            get
            {
                // Once set, the field is returned for the rest of the process without reading the
                // properties again.
                if (deviceId != null)
                    return deviceId;

                var properties = Application.Current?.Properties;
                // Only a string is taken as the stored id; a value of any other type falls through
                // and is overwritten below.
                if (properties != null && properties.TryGetValue(DeviceIdKey, out object stored) && stored is string known)
                    return deviceId = known;

                // The "N" format gives 32 hex digits without hyphens. When no Application is
                // running, the id is not stored in the properties and lasts only for this process.
                deviceId = Guid.NewGuid().ToString("N");
                if (properties != null)
                    properties[DeviceIdKey] = deviceId;
                return deviceId;
            }
        }
    }

    public class DeviceDetails
    {
        public string Id { get; set; }
        /// <summary>Make and model.</summary>
        public string MarcaModelo { get; set; }
        /// <summary>Operating system.</summary>
        public string Sistema { get; set; }
        public string PhoneNumber { get; set; }
    }
}
