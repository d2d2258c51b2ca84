// Stand-in for Xamarin.Essentials, the device layer (its package throws off a phone): only the
// members that the app calls. Preferences live in memory; the device is an Android phone online
// unless a run sets otherwise; the dialer and the browser print what they are handed.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        /// <summary>
        /// Kept in memory only, so values vanish when the process ends, unlike Xamarin.Essentials,
        /// which stores them in the app's shared preferences.
        /// </summary>
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static string Get(string key, string defaultValue)
        {
            lock (values)
                return values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void Set(string key, string value)
        {
            lock (values)
            {
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
            }
        }

        public static void Clear()
        {
            lock (values)
                values.Clear();
        }
    }

    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public static class Connectivity
    {
        /// <summary>
        /// Settable here; in Xamarin.Essentials it is read-only and reflects the device's
        /// connection.
        /// </summary>
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }

    public struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;
        DevicePlatform(string name) => this.name = name;
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public bool Equals(DevicePlatform other) => name == other.name;
        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
        public override string ToString() => name;
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public enum DeviceIdiom { Unknown, Phone, Tablet }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static DeviceIdiom Idiom { get; set; } = DeviceIdiom.Phone;
    }

    public struct DisplayInfo
    {
        public DisplayInfo(double density) => Density = density;
        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// Fixed at density 3 unless a run sets it; the library reads the real screen and offers no
        /// setter.
        /// </summary>
        public static DisplayInfo MainDisplayInfo { get; set; } = new DisplayInfo(3);
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new ArgumentNullException(nameof(number));
            Console.WriteLine("Dialer: " + number);
        }
    }

    public enum BrowserLaunchMode { SystemPreferred, External }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => OpenAsync(uri, BrowserLaunchMode.SystemPreferred);

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            Console.WriteLine("Browser: " + uri);
            return Task.CompletedTask;
        }
    }
}
