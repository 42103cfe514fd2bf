/*
 * Each property reads and writes one Preferences key named after the property itself, so renaming
 * a property loses its stored value. A getter returns its default until the key is set.
 */
using Xamarin.Essentials;

namespace DalriRa.Helpers
{
    /// <summary>
    /// App settings kept in the device's preferences.
    /// </summary>
    public static class Settings
    {
        public static string ApiAddress
        {
            get => Preferences.Get(nameof(ApiAddress), "https://mobileapi.app.example/");
            set => Preferences.Set(nameof(ApiAddress), value);
        }

        public static string Token
        {
            // Gives an empty string, not null, when no token is stored.
            get => Preferences.Get(nameof(Token), string.Empty);
            set => Preferences.Set(nameof(Token), value);
        }

        public static string CustGuid
        {
            get => Preferences.Get(nameof(CustGuid), string.Empty);
            set => Preferences.Set(nameof(CustGuid), value);
        }

        public static long ExpireTimeTicks
        {
            // A long tick count, and 0 until it is set.
            get => Preferences.Get(nameof(ExpireTimeTicks), 0L);
            set => Preferences.Set(nameof(ExpireTimeTicks), value);
        }

        public static string PlayerId
        {
            // Filled by OneSignal's IdsAvailable callback in App, and empty until then.
            get => Preferences.Get(nameof(PlayerId), string.Empty);
            set => Preferences.Set(nameof(PlayerId), value);
        }

        public static string FacebookActiveToken
        {
            get => Preferences.Get(nameof(FacebookActiveToken), string.Empty);
            set => Preferences.Set(nameof(FacebookActiveToken), value);
        }

        public static double DefaultLatitude
        {
            get => Preferences.Get(nameof(DefaultLatitude), 41.015137);
            set => Preferences.Set(nameof(DefaultLatitude), value);
        }

        public static double DefaultLongitude
        {
            get => Preferences.Get(nameof(DefaultLongitude), 28.979530);
            set => Preferences.Set(nameof(DefaultLongitude), value);
        }

        public static string CityName
        {
            get => Preferences.Get(nameof(CityName), "İstanbul");
            set => Preferences.Set(nameof(CityName), value);
        }

        /// <summary>
        /// CategoryId and ProductId are written by App when an opened notification carries them,
        /// and stay 0 until then.
        /// </summary>
        public static int CategoryId
        {
            get => Preferences.Get(nameof(CategoryId), 0);
            set => Preferences.Set(nameof(CategoryId), value);
        }

        public static long ProductId
        {
            get => Preferences.Get(nameof(ProductId), 0L);
            set => Preferences.Set(nameof(ProductId), value);
        }
    }
}
