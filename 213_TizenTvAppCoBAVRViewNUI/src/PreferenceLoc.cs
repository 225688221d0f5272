using Tizen.Applications;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>
    /// The remote's own stored values (the app's preferences): the pad's shown state, the last
    /// menu language, the display-switch and hide flags.
    /// </summary>
    internal static class PreferenceLoc
    {
        public static bool Contains(string key) => Preference.Contains(key);

        public static string GetString(string key) => Preference.Get<string>(key);

        public static void Set(string key, object value) => Preference.Set(key, value);

        public static void Remove(string key) => Preference.Remove(key);
    }
}
