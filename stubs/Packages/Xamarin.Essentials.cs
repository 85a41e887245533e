// Stand-in for the platform part of the NuGet package Xamarin.Essentials (whose netstandard build only throws
// NotImplementedInReferenceAssemblyException), with the members 001 and 003 call. Preferences and SecureStorage keep
// values in memory; Connectivity reports internet (NetworkAccess can be set); MainThread runs on Xamarin.Forms' main
// thread. Launcher, Browser, PhoneDialer, Map and Share print one line naming what the phone would open
// (OPEN <uri>, OPEN tel:<number>, OPEN geo:<lat>,<lon>, OPEN share:<title> <uri>). Device answers (position,
// placemarks, the user's answer to a permission request) are what the host or a test sets in the static members
// Geolocation.DeviceLocation, Geocoding.Placemarks and Permissions.Answer.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        /// <summary>
        /// Values live only in process memory and are lost when the process ends.
        /// Xamarin.Essentials instead keeps preferences in the platform's settings store between
        /// runs.
        /// </summary>
        static readonly ConcurrentDictionary<string, string> values = new ConcurrentDictionary<string, string>();

        public static string Get(string key, string defaultValue)
        {
            return values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void Set(string key, string value)
        {
            if (value == null)
                Remove(key);
            else
                values[key] = value;
        }

        public static bool ContainsKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void Remove(string key)
        {
            values.TryRemove(key, out _);
        }
    }

    public static class SecureStorage
    {
        /// <summary>
        /// Values are plain strings in process memory. Xamarin.Essentials instead encrypts them
        /// with the platform keychain or keystore and keeps them between runs.
        /// </summary>
        static readonly ConcurrentDictionary<string, string> values = new ConcurrentDictionary<string, string>();

        public static Task<string> GetAsync(string key)
        {
            return Task.FromResult(values.TryGetValue(key, out string value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            values[key] = value;
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            return values.TryRemove(key, out _);
        }
    }

    public enum NetworkAccess
    {
        None,
        Internet
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            NetworkAccess = access;
        }

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        static NetworkAccess networkAccess = NetworkAccess.Internet;

        /// <summary>Internet by default; setting another value raises ConnectivityChanged.</summary>
        public static NetworkAccess NetworkAccess
        {
            get => networkAccess;
            // In Xamarin.Essentials, NetworkAccess has only a getter that reads the platform
            // state. This setter lets a host or test change it.
            set
            {
                if (networkAccess == value)
                    return;
                networkAccess = value;
                ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(value));
            }
        }

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }

    public static class MainThread
    {
        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask)
        {
            if (!Device.IsInvokeRequired)
                return funcTask();
            return Device.InvokeOnMainThreadAsync(funcTask);
        }
    }

    static class Opener
    {
        internal static Task Open(string what)
        {
            Console.WriteLine("OPEN " + what);
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            if (string.IsNullOrWhiteSpace(uri))
                throw new ArgumentNullException(nameof(uri));
            return OpenAsync(new Uri(uri));
        }

        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            return Opener.Open(uri.AbsoluteUri);
        }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            return OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            if (string.IsNullOrWhiteSpace(uri))
                throw new ArgumentNullException(nameof(uri));
            return Opener.Open(new Uri(uri).AbsoluteUri);
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new ArgumentNullException(nameof(number));
            Opener.Open("tel:" + number.Trim());
        }
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public enum NavigationMode
    {
        None,
        Driving
    }

    public class MapLaunchOptions
    {
        public NavigationMode NavigationMode { get; set; }
    }

    public static class Map
    {
        public static Task OpenAsync(Location location, MapLaunchOptions options)
        {
            if (location == null)
                throw new ArgumentNullException(nameof(location));
            var uri = string.Format(CultureInfo.InvariantCulture, "geo:{0},{1}", location.Latitude, location.Longitude);
            if (options != null && options.NavigationMode != NavigationMode.None)
                uri += "?mode=" + options.NavigationMode.ToString().ToLowerInvariant();
            return Opener.Open(uri);
        }
    }

    public class ShareTextRequest
    {
        public string Title { get; set; }
        public string Uri { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));
            return Opener.Open("share:" + string.Join(" ", new[] { request.Title, request.Uri }.Where(p => !string.IsNullOrEmpty(p))));
        }
    }

    public static class Geolocation
    {
        /// <summary>The device's position; null (the default): no position known.</summary>
        public static Location DeviceLocation { get; set; }

        /// <summary>
        /// There is no permission or location-service check here. Xamarin.Essentials can throw
        /// PermissionException or FeatureNotEnabledException, while this stub returns
        /// DeviceLocation as it is, null included.
        /// </summary>
        public static Task<Location> GetLocationAsync()
        {
            return Task.FromResult(DeviceLocation);
        }
    }

    public class Placemark
    {
        public string AdminArea { get; set; }
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
        public string Locality { get; set; }
        public string PostalCode { get; set; }
        public string SubLocality { get; set; }
    }

    public static class Geocoding
    {
        /// <summary>The geocoder: placemarks for a latitude and longitude; null (the default): none found.</summary>
        public static Func<double, double, IEnumerable<Placemark>> Placemarks { get; set; }

        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude)
        {
            var geocoder = Placemarks;
            return Task.FromResult(geocoder == null ? Enumerable.Empty<Placemark>() : geocoder(latitude, longitude));
        }
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Granted
    }

    public static class Permissions
    {
        /// <summary>What the user answers to the next permission request; Granted by default.</summary>
        public static PermissionStatus Answer { get; set; } = PermissionStatus.Granted;

        static readonly ConcurrentDictionary<Type, PermissionStatus> statuses = new ConcurrentDictionary<Type, PermissionStatus>();

        public abstract class BasePermission
        {
        }

        public class StorageRead : BasePermission
        {
        }

        public class Camera : BasePermission
        {
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            // Xamarin.Essentials asks the platform. Here the status is only what RequestAsync last
            // stored for this permission type, and Unknown before any request.
            return Task.FromResult(statuses.TryGetValue(typeof(TPermission), out PermissionStatus status) ? status : PermissionStatus.Unknown);
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            // No prompt is shown, unlike Xamarin.Essentials. A stored Granted is kept; any other
            // stored status is replaced by the current Answer.
            var status = statuses.TryGetValue(typeof(TPermission), out PermissionStatus given) && given == PermissionStatus.Granted
                ? given : Answer;
            statuses[typeof(TPermission)] = status;
            Console.WriteLine("PERMISSION " + typeof(TPermission).Name + " -> " + status);
            return Task.FromResult(status);
        }
    }
}
