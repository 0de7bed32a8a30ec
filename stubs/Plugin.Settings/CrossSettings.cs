// Stand-in for the Xam.Plugins.Settings package (not served): the members the desktop app calls,
// kept in the packaged app's local settings (Windows.Storage.ApplicationData.Current.LocalSettings).
using Plugin.Settings.Abstractions;
using Windows.Foundation.Collections;
using Windows.Storage;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Key-value app settings of the types the app stores: bool, int and string.
    /// </summary>
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue);
        bool AddOrUpdateValue<T>(string key, T value);
        bool Contains(string key);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new LocalSettings();

        private sealed class LocalSettings : ISettings
        {
            private static IPropertySet Values => ApplicationData.Current.LocalSettings.Values;

            public T GetValueOrDefault<T>(string key, T defaultValue) =>
                Values.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;

            public bool AddOrUpdateValue<T>(string key, T value)
            {
                Values[key] = value;
                return true;
            }

            public bool Contains(string key) => Values.ContainsKey(key);
        }
    }
}
