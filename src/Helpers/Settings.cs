/*
 * Typed properties over a shared key-value store, each using its own property name as the key, so
 * renaming a property loses what was stored under the old name. Every getter falls back to a
 * default when the key is missing or holds null. Every setter writes the value and then asks for a
 * save.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace RALVONO.Mobile.Helpers
{
    /// <summary>
    /// Values kept on the device between runs, stored in Application.Properties and saved on each
    /// change.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// The token call's JSON answer; empty when nobody is signed in.
        /// </summary>
        public static string AuthenticationAccess
        {
            get => GetValue(nameof(AuthenticationAccess), string.Empty);
            set => SetValue(nameof(AuthenticationAccess), value);
        }

        public static DateTime LastSignInTime
        {
            get => GetValue(nameof(LastSignInTime), DateTime.MinValue);
            set => SetValue(nameof(LastSignInTime), value);
        }

        public static string UserId
        {
            get => GetValue(nameof(UserId), string.Empty);
            set => SetValue(nameof(UserId), value);
        }

        public static int BadgeCount
        {
            get => GetValue(nameof(BadgeCount), 0);
            set => SetValue(nameof(BadgeCount), value);
        }

        public static string SearchTerm
        {
            get => GetValue(nameof(SearchTerm), string.Empty);
            set => SetValue(nameof(SearchTerm), value);
        }

        public static double Radius
        {
            get => GetValue(nameof(Radius), 0d);
            set => SetValue(nameof(Radius), value);
        }

        public static DateTime StartDateTime
        {
            // With nothing stored this returns the current time, which moves on with each read
            // until a date is set; EndDateTime behaves the same way.
            get => GetValue(nameof(StartDateTime), DateTime.Now);
            set => SetValue(nameof(StartDateTime), value);
        }

        public static DateTime EndDateTime
        {
            get => GetValue(nameof(EndDateTime), DateTime.Now);
            set => SetValue(nameof(EndDateTime), value);
        }

        private static T GetValue<T>(string key, T defaultValue)
        {
            // A stored value is converted to T with the invariant culture. For example, a stored
            // long 3 read through BadgeCount comes back as int 3. A value that cannot convert
            // throws from here.
            if (Application.Current.Properties.TryGetValue(key, out var value) && value != null)
                return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);

            return defaultValue;
        }

        private static void SetValue(string key, object value)
        {
            Application.Current.Properties[key] = value;
            Application.Current.SavePropertiesAsync();
        }
    }
}
